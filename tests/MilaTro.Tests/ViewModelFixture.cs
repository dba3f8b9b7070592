using Android.App;
using MilaTro.Core;
using MilaTro.Core.Application;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.Views.Utils;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MilaTro.Tests;

/// <summary>
/// The app's setup with its Android services, registered as the app's Setup does, and a test
/// presenter for the views: it records every view model shown (the dialogs a test looks for may
/// be closed by then) and, like the dialog views, completes each dialog's close source.
/// </summary>
public sealed class ViewModelFixture
{
    public readonly Screens Screens = new();
    public readonly IPlatformSupport Platform;

    public ViewModelFixture()
    {
        new Setup(Screens).Initialize();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPlatformSupport, DroidPlatformSupport>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPackageManager, AndroidPackageManager>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApplicationPaths, ApplicationPaths>();
        Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILanguageLocaliser, LanguageLocaliser>();
        Platform = Mvx.IoCProvider.Resolve<IPlatformSupport>();
        if (DeviceScreen.TopActivity == null)
            DeviceScreen.Launch(typeof(Activity));
    }

    /// <summary>
    /// The localiser's text of the member named.
    /// </summary>
    public static string Text(string member) => (string)typeof(ILanguageLocaliser).GetProperty(member).GetValue(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());

    /// <summary>
    /// Only these packages (name, versionCode, versionName) are installed on the simulated device,
    /// whose storage folder holds its package list.
    /// </summary>
    public static void Installed(params (string name, int code, string version)[] packages) =>
        File.WriteAllLines(Path.Combine(Path.GetDirectoryName(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath), "packages.list"), packages.Select(p => $"{p.name}\t{p.code}\t{p.version}"));

    /// <summary>
    /// Runs the action on the main thread, then waits until done holds.
    /// </summary>
    public static void Run(Action action, Func<bool> done)
    {
        DeviceScreen.Run(action, 50);
        for (var wait = 0; !done(); wait++)
        {
            Assert.True(wait < 300, "The view model did not get there: " + DeviceScreen.Describe());
            Thread.Sleep(100);
        }
        Assert.DoesNotContain("crash:", DeviceScreen.Describe());
    }

    class Setup(Screens screens) : MvxAndroidSetup
    {
        protected override IMvxApplication CreateApp() => new App();

        protected override IMvxViewPresenter CreateViewPresenter() => screens;
    }
}

public sealed class Screens : IMvxViewPresenter
{
    readonly List<IMvxViewModel> shown = new();

    public Task<bool> Show(MvxViewModelRequest request)
    {
        var viewModel = ((MvxViewModelInstanceRequest)request).ViewModelInstance;
        lock (shown)
            shown.Add(viewModel);
        (viewModel as TIMAlertDialogFragmentViewModel)?.CloseCompletionSource.TrySetResult(true);
        (viewModel as TIMProgressDialogFragmentViewModel)?.CloseCompletionSource.TrySetResult(true);
        return Task.FromResult(true);
    }

    public List<TIMAlertDialogFragmentViewModel> Alerts
    {
        get { lock (shown) return shown.OfType<TIMAlertDialogFragmentViewModel>().ToList(); }
    }

    public T Shown<T>() where T : IMvxViewModel
    {
        lock (shown) return shown.OfType<T>().LastOrDefault();
    }
}

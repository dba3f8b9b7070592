using System.Reflection;
using Android.App;
using MilaTro.Core;
using MilaTro.Core.Application;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MilaTro.Core.WebServices;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MilaTro.Tests;

/// <summary>
/// The app's setup over the core fixture's services, with test doubles for the platform and the
/// localiser (their Droid implementations are not in this build yet) and for the views: a
/// presenter that records what is shown and, like the dialog views, completes each dialog's close
/// source.
/// </summary>
public sealed class ViewModelFixture
{
    public readonly Screens Screens = new();
    public readonly Dictionary<string, object> Platform;

    public ViewModelFixture()
    {
        var platform = DispatchProxy.Create<IPlatformSupport, PlatformValues>();
        Platform = ((PlatformValues)(object)platform).Values;
        Platform["SerialNumber"] = CoreFixture.Serial;
        Platform["HardwareModel"] = "TDC600_2";
        Platform["PackageName"] = "com.milatro.installationmanager";
        Platform["isApplicationInTheForeground"] = true;
        Platform["IsNetworkAvailable"] = true;
        var paths = Mvx.IoCProvider.Resolve<IApplicationPaths>();
        var packages = Mvx.IoCProvider.Resolve<IPackageManager>();
        new Setup(Screens).Initialize();
        Mvx.IoCProvider.RegisterSingleton(DispatchProxy.Create<ILanguageLocaliser, Texts>());
        Mvx.IoCProvider.RegisterSingleton(paths);
        Mvx.IoCProvider.RegisterSingleton(packages);
        Mvx.IoCProvider.RegisterSingleton(platform);
        if (DeviceScreen.TopActivity == null)
            DeviceScreen.Launch(typeof(Activity));
    }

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

    /// <summary>
    /// The core fixture's texts; the server addresses come from the app's settings.
    /// </summary>
    public class Texts : CoreFixture.Texts
    {
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.Name is "GetWebActivationServiceUrl" or "GetLicensingServerURI" ? LicenseFolders.Setting(method.Name) : base.Invoke(method, args);
    }

    /// <summary>
    /// Each member answers the value stored under its name (a setter stores it), else its default.
    /// </summary>
    public class PlatformValues : DispatchProxy
    {
        public readonly Dictionary<string, object> Values = new();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var name = method.Name.Replace("get_", "").Replace("set_", "");
            if (method.Name.StartsWith("set_"))
                return Values[name] = args[0];
            return Values.TryGetValue(name, out var value) ? value
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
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
}

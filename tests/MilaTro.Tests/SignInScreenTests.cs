/*
 * Loads the demo and relinquish tab view models through MvvmCross and passes them the product
 * arguments a parent fragment would pass. It then presses their buttons on the main thread through
 * ViewModelFixture.Run. MILATRO_SIGNIN_ACCOUNT chooses how sign-in ends: with a value the flow
 * continues to the server, and with null the sign-in is cancelled. Dispose clears the variable so
 * later tests start unset. Each test waits for either a button state or the first alert with text,
 * then checks states and messages.
 */
using Bundle = Android.OS.Bundle;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;

namespace MilaTro.Tests;

/// <summary>
/// The demo and relinquish tabs: their button steps through sign-in and the server's answers.
/// </summary>
[Collection("core")]
public class SignInScreenTests : IDisposable
{
    /// <summary>
    /// Constructing the fixture initialises the app's setup and a presenter whose Screens record
    /// every alert shown.
    /// </summary>
    readonly ViewModelFixture app = new();

    public void Dispose() => Environment.SetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT", null);

    /// <summary>
    /// Loads the view model by its type through the registered loader, with no parameters and no
    /// saved state.
    /// </summary>
    static T Tab<T>() where T : class, IMvxViewModel =>
        Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(T), null, null), null) as T;

    /// <summary>
    /// productType and productName carry the same text. The serial comes from CoreFixture, and the
    /// hardware value is fixed.
    /// </summary>
    static Bundle Args(string product)
    {
        var args = new Bundle();
        args.PutString("productType", product);
        args.PutString("productName", product);
        args.PutString("serial", CoreFixture.Serial);
        args.PutString("hardware", "TDC600_2");
        return args;
    }

    [Theory]
    [InlineData("tech@example.com,u-17", "BLANK FINISH", "Demo BAW-DEMO-90D cannot be claimed")]
    [InlineData(null, "", "Sign-in was cancelled.")]
    public void DemoButtonGoesFromSignInToFinishOnceTheServerAnswers(string account, string states, string message)
    {
        Environment.SetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT", account);
        var vm = Tab<CreateCustomerDemoFragmentViewModel>();
        vm.LoadArgumentsFromParentFragment(Args("brimetoaccesswsp"));
        var seen = new List<CreateCustomerDemoButtonState>();
        // Records each button state as it changes. The joined list must equal the expected text,
        // so a cancelled sign-in must produce no state change at all.
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.CreateCustomerDemoButtonState)) seen.Add(vm.CreateCustomerDemoButtonState); };
        // Both cases end in an alert, so the wait stops once an alert with a non-empty message
        // exists.
        ViewModelFixture.Run(() => vm.SignInOrCreateCustomerDemo.Execute(null), () => app.Screens.Alerts.FirstOrDefault()?._message.Length > 0);
        Assert.Equal(states, string.Join(" ", seen));
        Assert.Contains(message, app.Screens.Alerts[0]._message);
    }

    [Fact]
    public void RelinquishButtonMovesOnAfterSignInAndStaysWhenTheServerRefuses()
    {
        Environment.SetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT", "tech@example.com,u-17");
        var vm = Tab<RelinquishLicenseFragmentViewModel>();
        vm.LoadArgumentsFromParentFragment(Args("brimetoaccess"));
        // Waits for RELINQUISH, the state the button reaches after a successful sign-in.
        ViewModelFixture.Run(() => vm.SignInOrRelinquish.Execute(null), () => vm.RelinquishLicenseButtonState == RelinquishLicenseButtonState.RELINQUISH);
        Assert.Contains("holds no licences", vm.Message);

        // The server refuses this relinquish. An alert appears and the button stays at RELINQUISH.
        ViewModelFixture.Run(() => vm.RelinquishProductLicenses(["BA-PERP-01"]), () => app.Screens.Alerts.FirstOrDefault()?._message.Length > 0);
        Assert.Contains("nothing was relinquished", app.Screens.Alerts[0]._message);
        Assert.Equal(RelinquishLicenseButtonState.RELINQUISH, vm.RelinquishLicenseButtonState);
    }

    [Fact]
    public void CancelledSignInOnTheRelinquishTabSaysSoAndStaysAtSignIn()
    {
        Environment.SetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT", null);
        var vm = Tab<RelinquishLicenseFragmentViewModel>();
        vm.LoadArgumentsFromParentFragment(Args("brimetoaccess"));
        ViewModelFixture.Run(() => vm.SignInOrRelinquish.Execute(null), () => app.Screens.Alerts.FirstOrDefault()?._message.Length > 0);
        Assert.Contains("Sign-in was cancelled.", app.Screens.Alerts[0]._message);
        Assert.Equal(RelinquishLicenseButtonState.SIGNIN, vm.RelinquishLicenseButtonState);
    }

    [Fact]
    public void WithNoDemosOfferedTheDemoTabShowsTheServersMessageAndClaimsNothing()
    {
        Environment.SetEnvironmentVariable("MILATRO_SIGNIN_ACCOUNT", "tech@example.com,u-17");
        var vm = Tab<CreateCustomerDemoFragmentViewModel>();
        vm.LoadArgumentsFromParentFragment(Args("brimetoaccess"));
        // Here the wait ends on BLANK instead of an alert, and no alert may be shown at all.
        ViewModelFixture.Run(() => vm.SignInOrCreateCustomerDemo.Execute(null), () => vm.CreateCustomerDemoButtonState == CreateCustomerDemoButtonState.BLANK);
        Assert.Contains("0 customer demo(s) of brimetoaccess offered", vm.Message);
        Assert.Empty(app.Screens.Alerts);
    }
}

/*
 * Loads PackageListViewModel through the MvvmCross loader with a bundle of version, serial,
 * hardware and server address, and waits for its tree to be built. It then reads the tree by
 * slash-joined display paths. The tests cover which packages each hardware gets, the states that
 * follow from installed versions, the order of pre-install warnings and the entitlement dialogs.
 * CoreFixture supplies the server address and serial; a ViewModelFixture supplies the screens that
 * record alerts.
 */
using Android.OS;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;

namespace MilaTro.Tests;

/// <summary>
/// The install tab: the package list of a version as the server stand-in lists it, its install
/// states, and the checks before installing.
/// </summary>
[Collection("core")]
public class PackageListTests : IDisposable
{
    readonly CoreFixture core;
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test starts with a new
    /// ViewModelFixture.
    /// </summary>
    readonly ViewModelFixture app = new();

    public PackageListTests(CoreFixture core)
    {
        this.core = core;
        ViewModelFixture.Installed();
    }

    /// <summary>
    /// Clears the receiver flag that the warning test sets, so later tests load without a built-in
    /// receiver.
    /// </summary>
    public void Dispose() => app.Platform.HasBuiltInMB2Receiver = false;

    PackageListViewModel Load(string version, string hardware = "TDC600_2", Action<Bundle> more = null)
    {
        var request = new MvxViewModelRequest(typeof(PackageListViewModel), null, null);
        var vm = (PackageListViewModel)Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        var args = new Bundle();
        args.PutString("versionKey", version);
        args.PutString("serial", CoreFixture.Serial);
        args.PutString("hardware", hardware);
        args.PutString("deviceTypeStr", "Controller");
        args.PutString("productType", "brimetoaccess");
        args.PutString("divisionRootUrl", core.Url + "controller/");
        // more runs after the defaults, so it can add keys or put a key again, as the entitlement
        // test does with the serial.
        more?.Invoke(args);
        // The condition passed to Run is the end of tree construction, so the returned model has
        // its RootSection filled in.
        ViewModelFixture.Run(() => vm.LoadDataFromParentFragment(args), () => !vm.isTreeConstructionInprogress);
        return vm;
    }

    /// <summary>
    /// An Install entry gives its display name; any other entry recurses and prefixes its own name.
    /// So Applications holding Field Notes gives Applications/Field Notes, and a nested section
    /// gives three parts, as in Language &amp; Help Files/Languages/Deutsch.
    /// </summary>
    static IEnumerable<string> Paths(IInstallEntry entry) =>
        entry.Children.SelectMany(c => c.EntryType == InstallEntryType.Install ? [c.Display] : Paths(c).Select(p => c.Display + "/" + p));

    /// <summary>
    /// Walks down from the root by display name; First throws if any part matches no child.
    /// </summary>
    static InstallationState State(PackageListViewModel vm, string path) =>
        path.Split('/').Aggregate(vm.RootSection, (entry, name) => entry.Children.First(c => c.Display == name)).CurrentInstallEntryState;

    [Theory]
    [InlineData("TDC600_2", false, "Applications/Installation Manager|Applications/Field Notes|Data/Base Maps|Documents/Quick Start Guide|Documents/Feature Codes|Languages/Deutsch|Licences/Brimeto Access Subscription|Language & Help Files/Languages/Deutsch")]
    [InlineData("TDC700", false, "Applications/Installation Manager|Applications/Field Notes|Applications/TDC700 Tools|Data/Base Maps|Documents/Quick Start Guide|Documents/Feature Codes|Languages/Deutsch|Licences/Brimeto Access Subscription|Language & Help Files/Languages/Deutsch")]
    [InlineData("TDC700", true, "Applications/TDC700 Tools")]
    public void PackagesOfThisHardwareAreListedInTheirSections(string hardware, bool byodOnly, string paths)
    {
        // With the BYOD-only flag, the TDC700 list keeps only TDC700 Tools. Without it, TDC700
        // gets everything TDC600_2 gets plus that tool.
        var vm = Load("20241015_2024.10", hardware, args => args.PutBoolean("hardwareIsForProductAndroidBYODSubscriptionsOnly", byodOnly));
        Assert.Equal(paths.Split('|'), Paths(vm.RootSection));
    }

    [Fact]
    public void InstalledVersionsGiveTheStatesAndOutOfDatePackagesArePreselected()
    {
        // With Field Notes 1.3.0 installed, Field Notes is up to date on 2025.02 while
        // Installation Manager stays out of date. The static totals are read straight after this
        // load.
        ViewModelFixture.Installed(("com.milatro.fieldnotes", 10300, "1.3.0"));
        var vm = Load("20250210_2025.02");
        Assert.Equal(InstallationState.OUTOF_DATE, State(vm, "Applications/Installation Manager"));
        Assert.Equal(InstallationState.UPTO_DATE, State(vm, "Applications/Field Notes"));
        Assert.Equal((1, 0), (InstallEntry.TotalOutOfDate, InstallEntry.TotalCompulsory));
        Assert.Equal(AlertDialogTypes.PACKAGE_VERSION_OF_TIM_AVAILABLE_DIALOG, app.Screens.Alerts.Single()._dialogtype);

        // Loading a version older than the installed Installation Manager marks a downgrade, turns
        // the button to Finish and alerts that a newer version is installed.
        var older = Load("20230612_2023.06");
        Assert.Equal(InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED, State(older, "Applications/Installation Manager"));
        Assert.Equal(PackageInstallationButtonState.FINISH, older.PackageInstallationButtonState);
        Assert.Equal(ViewModelFixture.Text("ANewerVersionIsAlreadyInstalled"), app.Screens.Alerts.Last()._message);
    }

    [Theory]
    [InlineData("20230612_2023.06", "NoLanguageSelectedWarning|AMinimumReceiverFirmwareVersionNeedsToBeInstalled")]
    [InlineData("20250210_2025.02", "AMinimumReceiverFirmwareVersionNeedsToBeInstalled|PressOpenAfterInstallingApplicationToCompleteLicensing|YouAreAboutToInstallAnAndroidPackage")]
    public void EachPreInstallWarningWaitsForItsAnswerInTurn(string version, string warnings)
    {
        // A built-in receiver at 5.44, below the 5.45 the bundle requires, brings up the firmware
        // warning in both cases.
        app.Platform.HasBuiltInMB2Receiver = true;
        app.Platform.WriteFirmwareVersionToSharedPreference("MB2", "5.44");
        var vm = Load(version, more: args =>
        {
            args.PutBoolean("doLanguagePackCheck", true);
            args.PutString("minimumFirmwareVersionRequiredForProduct", "5.45");
            args.PutBoolean("issueAPKInstallWarningForProduct", true);
            args.PutBoolean("issueAPKInstallWarningToCompleteLicensingForProduct", true);
        });
        var shown = new List<string>();
        // Yields true for the first warning and false for the rest. For 2023.06 that makes two
        // calls: first true, giving the language warning, then false, giving the firmware warning.
        foreach (var first in warnings.Split('|').Select((_, i) => i == 0))
        {
            var seen = app.Screens.Alerts.Count;
            // Each step waits for one more alert, so a warning is recorded only after the one
            // before it.
            ViewModelFixture.Run(() => vm.DisplayPreInstallMessages(first), () => app.Screens.Alerts.Count > seen);
            shown.Add(app.Screens.Alerts.Last()._message);
        }
        Assert.Equal(warnings.Split('|').Select(ViewModelFixture.Text), shown);
    }

    [Fact]
    public void InstallWithNothingToWarnAboutChecksEntitlementsAndInstalls()
    {
        var vm = Load("20241015_2024.10");
        // No alert is raised, and the button reaches Finish on its own.
        ViewModelFixture.Run(() => vm.PackageInstallationButtonClick.Execute(null), () => vm.PackageInstallationButtonState == PackageInstallationButtonState.FINISH);
        Assert.Empty(app.Screens.Alerts);
    }

    [Fact]
    public void PendingEntitlementsAreOfferedOnEveryInstallPressAndActivatedOnAnswer()
    {
        // With this serial, each install press adds exactly one activation dialog, so the alert
        // count reaches 1 and then 2.
        var vm = Load("20241015_2024.10", more: args => args.PutString("serial", "5701A00777"));
        for (var press = 1; press <= 2; press++)
        {
            ViewModelFixture.Run(() => vm.PackageInstallationButtonClick.Execute(null), () => app.Screens.Alerts.Count == press);
            Assert.Equal(AlertDialogTypes.ACTIVATE_ENTITLEMENTS_DIALOG, app.Screens.Alerts.Last()._dialogtype);
        }
        // Answering the offer raises a third alert, which names the entitlement that cannot be
        // activated.
        ViewModelFixture.Run(() => vm.ApplyEntitlementsThenInstall(), () => app.Screens.Alerts.Count == 3);
        Assert.Contains("BA-PERP-01 cannot be activated", app.Screens.Alerts.Last()._message);
    }
}

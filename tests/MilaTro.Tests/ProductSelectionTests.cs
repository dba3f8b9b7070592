/*
 * Covers choosing a device type, its products and a product's versions. One test goes through the
 * host program; the others use view models loaded through the MvvmCross loader. Choose loads a
 * fresh selector, asks it for a device type's products and returns the product list screen it
 * shows, and Run then waits on that list's load. Two host processes share one device folder to
 * check that a picked version is kept.
 */
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MvvmCross;
using MvvmCross.ViewModels;

namespace MilaTro.Tests;

/// <summary>
/// The device type, its products and a product's versions, against the server stand-in.
/// </summary>
[Collection("core")]
public class ProductSelectionTests
{
    readonly ViewModelFixture app = new();

    [Fact]
    public void TypedCommandsPickAVersionReloadAnotherOpenItsReleaseNotesAndFindItPickedAgain()
    {
        using var host = new HostWalkTests.HostProcess();
        host.Type(null, "permission request");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "list product_list (4 items)");
        host.Type("tap product_list 0", "list version_list (3 items)");
        host.Type("tap version_list 1", "title \"Documents\"");
        // Version 0 needs a newer Installation Manager; the neutral button closes that message and
        // leaves the release notes button on screen.
        host.Type("tap version_list 0", "The Installation Manager needs updating.");
        host.Type("button neutral", "button release_notes");
        host.Type("tap release_notes", "browser opens https://documentation.service.example/?product=brimetoaccess&version=2025.02&hardware=TDC600_2");
        Assert.DoesNotContain("crash:", host.Output);

        // This setting replaces the new process's own device folder with the first host's. The
        // second host therefore starts past the agreement and finds the version already picked.
        using var again = new HostWalkTests.HostProcess(("MILATRO_DEVICE_DIR", host.Device));
        again.Type(null, "list product_list (4 items)");
        again.Type("tap product_list 0", "0: Brimeto Access 2025.02 (25.02.1012)  (selected)");
    }

    ProductListFragmentViewModel Choose(DeviceType type)
    {
        Load<ProductTypeSelectorFragmentViewModel>().GetAvailableProducts(type);
        return app.Screens.Shown<ProductListFragmentViewModel>();
    }

    static T Load<T>() where T : IMvxViewModel =>
        (T)Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(T)), null);

    [Fact]
    public void ReceiverChosenLastIsListedByTheNextSelector()
    {
        // The receiver choice is remembered, so a second selector asked for the last device type
        // shows the receiver products.
        Choose(DeviceType.DEVICE_TYPE_RECEIVER);
        Load<ProductTypeSelectorFragmentViewModel>().GetAvailableProductsForLastSelectedDeviceType();
        var list = app.Screens.Shown<ProductListFragmentViewModel>();
        ViewModelFixture.Run(() => list.GetAvailableProducts(true), () => list.AvailableProducts.Count > 0);
        Assert.Equal(["TDC650 Receiver"], list.AvailableProducts.Select(p => p.Display));
    }

    [Theory]
    [InlineData(true, 4)]
    [InlineData(false, 0)]
    public void EmptyLicensedListIsAskedAgainWithArchivedVersionsUnlessRefreshedByHand(bool allowAutoShowAll, int count)
    {
        var list = Choose(DeviceType.DEVICE_TYPE_CONTROLLER);
        // With ShowAllProducts off, the licensed list is asked for. before is kept so the wait
        // ends only once a new list has replaced the old one.
        list.ShowAllProducts = false;
        var before = list.AvailableProducts;
        ViewModelFixture.Run(() => list.GetAvailableProducts(allowAutoShowAll), () => list.AvailableProducts != before && list.AvailableProducts.Count == count);
        // The automatic retry turns ShowAllProducts on and lists 4 products, while a refresh by
        // hand keeps it off and lists none.
        Assert.Equal(allowAutoShowAll, list.ShowAllProducts);
    }

    [Fact]
    public void NoNetworkShowsTheErrorDialog()
    {
        // Offline names ILanguageLocaliser again, so calls through the interface reach its new
        // method instead of the base one. The .invalid top-level domain is reserved and never
        // resolves.
        Mvx.IoCProvider.RegisterSingleton<ILanguageLocaliser>(new Offline());
        var list = Choose(DeviceType.DEVICE_TYPE_CONTROLLER);
        ViewModelFixture.Run(() => list.GetAvailableProducts(false), () => app.Screens.Alerts.FirstOrDefault()?._message.Length > 0);
        Assert.Equal(ViewModelFixture.Text("Error"), app.Screens.Alerts[0]._title);
        Assert.Contains("offline.invalid", app.Screens.Alerts[0]._message);
    }

    class Offline : LanguageLocaliser, ILanguageLocaliser
    {
        public new string GetWebActivationServiceUrl() => "http://offline.invalid/";
    }

    [Fact]
    public void UnlicensedDeviceLicenceIsNotKept()
    {
        // Cleared first, so the assertion at the end shows that loading an unlicensed device's
        // versions sets no licence.
        StaticProductStateVars.CurrentDeviceLicense = null;
        var list = Choose(DeviceType.DEVICE_TYPE_CONTROLLER);
        ViewModelFixture.Run(() => list.GetAvailableProducts(true), () => list.AvailableProducts.Count > 0);
        list.GetAvailableVersionsCommand.Execute(list.AvailableProducts[0]);
        var versions = app.Screens.Shown<AvailableProductVersionsViewModel>();
        ViewModelFixture.Run(versions.StartDataServices, () => versions.AvailableVersions.Count > 0);
        Assert.Null(StaticProductStateVars.CurrentDeviceLicense);
    }
}

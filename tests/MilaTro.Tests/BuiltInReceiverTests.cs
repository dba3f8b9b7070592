/*
 * Drives the app with a built-in receiver attached, both through the host program and directly
 * through view models. The first two tests start a receiver on the default port before a host
 * process that has the GNSS module setting. They then read the outcome from the typed screens and
 * from the device's shared preferences file. The third test builds view models in the IoC
 * container and follows a requery message through the messenger to the details screen.
 */
using GnssReceiver;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.ViewModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using static MilaTro.Tests.HostWalkTests;

namespace MilaTro.Tests;

/// <summary>
/// The built-in receiver (GNSS module attached) read at start and again after an install, against
/// the receiver stand-in at the port the app opens.
/// </summary>
[Collection("core")]
public class BuiltInReceiverTests
{
    const string Port = Receiver.DefaultPort;
    static readonly (string, string) Attached = ("MILATRO_GNSS_MODULE", "attached");

    [Fact]
    public void StartReadsTheReceiverAndItsDetailsScreenShowsIt()
    {
        // The receiver has to be listening before the host starts, because the host reads it once
        // the agreement is accepted.
        using var receiver = new Receiver();
        receiver.Start(Port);
        using var host = new HostProcess(Attached);
        host.Type(null, "permission request");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "fragment ProductTypeSelectorFragment in content_frame");
        // Takes the first file in shared_prefs. The serial and the MB2 firmware read from the
        // receiver must already be stored there by the time the product type selector is shown.
        var prefs = File.ReadAllText(Directory.GetFiles(Path.Combine(host.Device, "shared_prefs"))[0]);
        Assert.Contains("<string name=\"SerialNumber\">5740R00456</string>", prefs);
        Assert.Contains("<string name=\"FirmwareVersion.MB2\">5.44</string>", prefs);

        host.Type("tap receiver_option", "0: TDC650 Receiver");
        var versions = host.Type("tap product_list 0", "list version_list");
        Assert.Contains("hardware \"TDC650\"\n  serial \"5740R00456\"", versions);

        var details = host.Type("tap refresh_toolbar_button", "activity RentaDexDeviceInfoView");
        Assert.Contains("""
              image brimetoreceiver
              product_name "TDC650"
              product_number "106960-31"
              serial_number "5740R00456"
              firmware_version "5.44"
              firmware_date "12/05/2023"
              firmware_warranty "31/12/2026"
            """, details);
        Assert.DoesNotContain("crash:", host.Output);
    }

    [Fact]
    public void WithNoReceiverAnsweringTheAppSaysSoAndGoesOn()
    {
        // Same start as the first test, but this receiver has its Fault hook set. The agreement
        // tap therefore ends on the detection failure message instead of on the product type
        // selector.
        using var receiver = new ReceiverOperationsTests.FaultyReceiver { Fault = (body, sentence) => "" };
        receiver.Start(Port);
        using var host = new HostProcess(Attached);
        host.Type(null, "permission request");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "\"Fail to detect the receiver.\"");
        host.Type("button negative", "activity HomeView");
        host.Type("menu nav_installFiles", "list product_list (4 items)");
        // After the failure is dismissed, the home screen and install list still open, and no MB2
        // firmware entry is written.
        Assert.DoesNotContain("FirmwareVersion.MB2", File.ReadAllText(Directory.GetFiles(Path.Combine(host.Device, "shared_prefs"))[0]));
    }

    [Fact]
    public void AfterAnInstallAskingForItTheReceiverIsReadAgainAndTheScreensGetIt()
    {
        var app = new ViewModelFixture();
        using var receiver = new Receiver { Firmware = "5.45" };
        receiver.Start(Port);
        var home = Mvx.IoCProvider.IoCConstruct<HomeViewModel>();
        var versions = Mvx.IoCProvider.IoCConstruct<AvailableProductVersionsViewModel>();
        var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        RentaDexSystemInfo published = null;
        // The token is held by the using for the whole test, because MvvmCross subscriptions are
        // weak by default and live only as long as their token.
        using var token = messenger.Subscribe<UpdatedReceiverInformationAvailableMessage>(m => published = m.SystemInfo);

        // As GenericInstallEntryProcessor does once an action asked for it.
        ViewModelFixture.Run(() => messenger.Publish(new RequeryReceiverInformationMessage(this)), () => published != null);
        // The firmware set on this receiver, 5.45 rather than the 5.44 the host tests read, must
        // now be the stored MB2 value.
        Assert.Equal("5.45", app.Platform.ReadFirmwareVersionFromSharedPreference("MB2"));

        ViewModelFixture.Run(() => versions.ShowReceiverDetails.Execute(null), () => app.Screens.Shown<RentaDexDeviceInfoViewModel>() != null);
        Assert.Equal("5.45", app.Screens.Shown<RentaDexDeviceInfoViewModel>().FirmwareVersion);
        // Keeps the home view model reachable up to this point, so it cannot be collected while
        // the messages are handled.
        GC.KeepAlive(home);
    }
}

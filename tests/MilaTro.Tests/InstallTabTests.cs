/*
 * Checks the install tab by typing commands into the host program, then reading its screen text
 * and the files left in its device folder. OpenVersion walks each test from start-up to a picked
 * version. Packages reads the installed-package list, and Sdcard maps a path under the device's
 * sdcard. Appears waits for files that can be written after the screen has already moved on.
 */
using GnssReceiver;
using HostProcess = MilaTro.Tests.HostWalkTests.HostProcess;

namespace MilaTro.Tests;

/// <summary>
/// The install tab of a picked version, typed into the host against the server stand-in: the
/// package list, installing it, cancelling, the app's own update, taps on the list's items, the
/// pre-install warnings.
/// </summary>
[Collection("core")]
public class InstallTabTests
{
    /// <summary>
    /// Returns what was shown after tapping the version. shows defaults to the Install button;
    /// product picks the product row to tap, and versions is how many items its version list must
    /// show.
    /// </summary>
    static string OpenVersion(HostProcess host, int version, string shows = "button install_button \"Install\"", int product = 0, int versions = 3)
    {
        host.Type(null, "permission request");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "list product_list (4 items)");
        host.Type($"tap product_list {product}", $"list version_list ({versions} items)");
        return host.Type($"tap version_list {version}", shows);
    }

    static string Sdcard(HostProcess host, string path) => Path.Combine(host.Device, "sdcard", path);

    /// <summary>
    /// Holds one line per installed package: name, version code and version name, separated by
    /// tabs.
    /// </summary>
    static string Packages(HostProcess host) => File.ReadAllText(Path.Combine(host.Device, "packages.list"));

    // Whether the file is there within 10 s.
    static bool Appears(string path)
    {
        for (var wait = 0; !File.Exists(path) && wait < 100; wait++)
            Thread.Sleep(100);
        return File.Exists(path);
    }

    [Fact]
    public void PickedVersionListsItsPackagesInstallsThemAndFinishGoesBack()
    {
        using var host = new HostProcess();
        var list = OpenVersion(host, 1);
        Assert.Contains("tabs tabLayout [0 Update licences *] [1 Resend licences]", list);
        // The Installation Manager row is unchecked and disabled while Field Notes is checked, so
        // only Field Notes reaches packages.list below.
        Assert.Contains("[ ] checkbox \"\"  (disabled)\n  title \"Installation Manager\"\n  [x] checkbox \"\"\n  title \"Field Notes\"", list);
        Assert.Contains("title \"Language & Help Files\"", list);

        var done = host.Type("tap install_button", "button install_button \"Finish\"");
        Assert.Contains("toast: Your device is up to date.", done);
        Assert.Equal("com.milatro.fieldnotes\t10200\t1.2.0\n", Packages(host));
        Assert.True(File.Exists(Sdcard(host, "Brimeto/Maps/north/area.txt")));
        Assert.True(File.Exists(Sdcard(host, "Brimeto/Codes/feature_codes.txt")));

        // Tapping Finish leaves the version's tabs and returns to the product list.
        Assert.DoesNotContain("UpdateLicenseTabPageFragment", host.Type("tap install_button", "list product_list ("));
        Assert.DoesNotContain("crash:", host.Output);
    }

    [Fact]
    public void CancelStopsTheInstallBeforeTheApps()
    {
        using var host = new HostProcess();
        OpenVersion(host, 1);
        // Both lines are written at once, so the dialog's positive button is pressed right after
        // the install tap. Since nothing gets installed, packages.list is never created.
        var cancelled = host.Type("tap install_button\nbutton positive", "\"The update of your device failed.\"");
        Assert.Contains("button install_button \"Finish\"", cancelled);
        Assert.False(File.Exists(Path.Combine(host.Device, "packages.list")));
    }

    [Fact]
    public void NewerAppInTheListIsOfferedAndInstalled()
    {
        using var host = new HostProcess();
        // Version 0 opens on the update message instead of the Install button. Its negative button
        // leads on to installing the newer Installation Manager.
        OpenVersion(host, 0, "\"The Installation Manager needs updating.\"");
        host.Type("button negative", "button install_button");
        // Appears waits because the file can be written after the Install button is shown again.
        Assert.True(Appears(Path.Combine(host.Device, "packages.list")));
        Assert.Equal("com.milatro.installationmanager\t10805\t1.8.5\n", Packages(host));
    }

    [Fact]
    public void TappingABranchOpensItAndTappingAnEntryDownloadsItsFile()
    {
        using var host = new HostProcess();
        OpenVersion(host, 1);
        Assert.Contains("list package_list (2 items)\n    0: Installation Manager\n    1: Field Notes\n", host.Type("tap package_list 0", "list package_list (2 items)"));
        host.Type("tap package_list 1", "list package_list");
        // Tapping the Field Notes entry downloads its apk into the app's TempDownloads folder on
        // the sdcard.
        Assert.True(Appears(Sdcard(host, "Android/data/com.milatro.installationmanager/files/Installation-Manager/TempDownloads/fieldnotes_1.2.0.apk")));
    }

    [Fact]
    public void LanguageThenReceiverFirmwareWarningIsAnsweredBeforeTheInstall()
    {
        // Firmware 4.20 on the receiver makes the minimum-firmware warning follow the language
        // warning.
        using var receiver = new Receiver { Firmware = "4.20" };
        receiver.Start(Receiver.DefaultPort);
        using var host = new HostProcess(("MILATRO_GNSS_MODULE", "attached"));
        OpenVersion(host, 0, product: 1, versions: 1);
        // Unchecking the first checkbox, titled Documents, leaves no language selected, so the
        // install tap warns about that first.
        host.Type("tap checkbox 0", "[ ] checkbox \"\"\n  title \"Documents\"");
        host.Type("tap install_button", "\"No language is selected.\"");
        host.Type("button negative", "\"A minimum receiver firmware version needs to be installed.\"");
        Assert.Contains("toast: Your device is up to date.", host.Type("button negative", "button install_button \"Finish\""));
    }
}

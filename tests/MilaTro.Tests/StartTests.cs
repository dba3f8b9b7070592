/*
 * Starts the app in a separate host process and types commands into it, each call waiting until an
 * expected text appears in the output. This walks the start through permission requests, the
 * licence agreement, the app's own update and the drawer. CoreFixture supplies the root that holds
 * the server's data files and the URL the app contacts.
 */
namespace MilaTro.Tests;

/// <summary>
/// The start as the host runs it against the server stand-in: permissions, the licence agreement,
/// the app's own update, the drawer and the network switch.
/// </summary>
[Collection("core")]
public class StartTests(CoreFixture core)
{
    [Fact]
    public void ANewerAppOnTheServerIsInstalledAndTheRestartedStartGoesOn()
    {
        var list = Path.Combine(core.Root, "data", "lists", "app.xml");
        var shipped = File.ReadAllText(list);
        // Changing 1.8.4 to 1.8.5 in the server's app list makes the server offer a newer app. The
        // finally block writes the shipped text back so other tests see the list unchanged.
        File.WriteAllText(list, shipped.Replace("1.8.4", "1.8.5"));
        try
        {
            using var host = new HostWalkTests.HostProcess();
            // A null command sends nothing and only waits for the first permission request.
            host.Type(null, "permission request:");
            host.Type("allow", "button eula_accept");
            host.Type("tap eula_accept", "\"The Installation Manager needs updating.\"");
            host.Type("button negative", "package installer: installed com.milatro.installationmanager 1.8.5");
            // This is the output of the restarted start, so it must not ask again for the update
            // or the agreement.
            var restarted = host.Type("menu nav_refresh", "fragment ProductTypeSelectorFragment");
            Assert.DoesNotContain("needs updating", restarted);
            Assert.DoesNotContain("eula_accept", restarted);
            host.Type("menu nav_brimetoSettings", "about_version \"1.8.5\"");
            Assert.DoesNotContain("crash:", host.Output);
        }
        finally
        {
            File.WriteAllText(list, shipped);
        }
    }

    [Fact]
    public void RefusedStorageAsksAgainAndARefusedPhoneStateClosesTheApp()
    {
        // In the first run, allowing only READ_PHONE_STATE leaves storage refused: a Missing
        // permission dialog appears, and dismissing it asks again. In the second run, denying
        // phone state leaves no activity.
        using (var host = new HostWalkTests.HostProcess())
        {
            host.Type(null, "permission request:");
            host.Type("allow READ_PHONE_STATE", "\"Missing permission\"");
            host.Type("button negative", "permission request:");
            host.Type("allow", "button eula_accept");
        }
        using (var host = new HostWalkTests.HostProcess())
        {
            host.Type(null, "permission request:");
            host.Type("deny READ_PHONE_STATE", "no activity");
        }
    }

    [Fact]
    public void DecliningTheAgreementClosesTheApp()
    {
        using var host = new HostWalkTests.HostProcess();
        host.Type(null, "permission request:");
        host.Type("allow", "button eula_decline");
        host.Type("tap eula_decline", "no activity");
    }

    [Fact]
    public void TheDrawerOpensTheExternalLicencesAndTheAboutPageAndOnlyTheLiveScreenHearsTheNetwork()
    {
        using var host = new HostWalkTests.HostProcess();
        host.Type(null, "permission request:");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "fragment ProductTypeSelectorFragment");
        host.Type("menu nav_refresh", "fragment ProductTypeSelectorFragment");
        host.Type("menu nav_brimetoExternalAppLicenses", $"browser opens {core.Url}external_app_licenses.html");
        host.Type("menu nav_brimetoSettings", $"about_serial_number \"{CoreFixture.Serial}\"");
        host.Type("tap copy_serial_number", $"clipboard: {CoreFixture.Serial}");
        host.Type("tap share_log_file", "share sheet offers ");
        host.Type("tap open_log_file", "viewer opens ");
        // Switching the network off must reach exactly one receiver.
        host.Type("network off", "broadcast android.net.conn.CONNECTIVITY_CHANGE to 1 receiver(s)");
    }
}

namespace MilaTro.Tests;

/// <summary>
/// The release and customer-demo tabs of a picked version, typed into the host program against the
/// server and sign-in stand-ins; leaving a tab reloads the product list, which then asks for the
/// licensed products first again ("Show all products" cleared).
/// </summary>
[Collection("core")]
public class LicenceTabsTests
{
    const string Account = "tech@example.com,u-17";

    // The tab page of the product and version picked, once its extra tab is shown.
    static HostWalkTests.HostProcess TabPage(int product, int version, string tab)
    {
        var host = new HostWalkTests.HostProcess(("MILATRO_SIGNIN_ACCOUNT", Account));
        host.Type(null, "permission request:");
        host.Type("allow", "button eula_accept");
        host.Type("tap eula_accept", "list product_list (4 items)");
        host.Type($"tap product_list {product}", "list version_list");
        host.Type($"tap version_list {version}", tab);
        return host;
    }

    static void LeavingReloadsTheProductList(string shown)
    {
        Assert.Contains("[ ] show_all_products", shown);
        Assert.DoesNotContain("[x] show_all_products", shown);
    }

    [Fact]
    public void ReleaseTabShowsTheServersAnswerForTheAccountAndSaysWhenNothingIsSelected()
    {
        using var host = TabPage(0, 1, "[1 Resend licences]");
        host.Type("tap tabLayout 1", "button relinquish_button \"Sign in\"");
        var listed = host.Type("tap relinquish_button", "button relinquish_button \"Release\"");
        Assert.Contains("text_alert_message \"Serial 5701A00123 holds no licences of brimetoaccess that tech@example.com (u-17) can relinquish\"", listed);
        host.Type("tap relinquish_button", "\"Sign in first.\"");
        host.Type("button negative", "button relinquish_button \"Release\"");
        LeavingReloadsTheProductList(host.Type("back", "list product_list (4 items)"));
        Assert.DoesNotContain("crash:", host.Output);
    }

    [Fact]
    public void DemoTabClaimsTheOfferedDemosAndFinishes()
    {
        using var host = TabPage(1, 0, "[1 Recreate or update licences]");
        host.Type("tap tabLayout 1", "button demo_button \"Sign in\"");
        var claimed = host.Type("tap demo_button", "button demo_button \"Finish\"");
        Assert.Contains("\"Demo BAW-DEMO-90D cannot be claimed on 5701A00123 for tech@example.com: this server grants no licences\"", claimed);
        host.Type("button negative", "button demo_button \"Finish\"");
        LeavingReloadsTheProductList(host.Type("tap demo_button", "list product_list (4 items)"));
        Assert.DoesNotContain("crash:", host.Output);
    }
}

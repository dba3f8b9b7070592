// Stand-in for the server's eight scripts (versionselection.php, drp2.php, download.php,
// check_updated_installer.php, activate.php, optional_licenses.php, claim_demos.php,
// relinquish_licenses.php): each picks its action by the flag key present and answers with the XML
// the app's models read. Catalogue, versions, package lists and files are served for real; being a
// licence server, it refuses every activation, optional licence, demo claim and release.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using static Server.Store;

namespace Server;

record Call(HttpContext Http, string Prefix, Dictionary<string, string> Args, string Body)
{
    public bool Has(string key) => Args.ContainsKey(key);
    public string this[string key] => Args.GetValueOrDefault(key, "");
    public string Root => $"{Http.Request.Scheme}://{Http.Request.Host}/";
}

record Reply(int Status, byte[] Body, string Type = "text/xml; charset=utf-8")
{
    public static Reply Xml(XElement body, int status = 200) => new(status, Encoding.UTF8.GetBytes(body.ToString()));

    // An error the app reports from the HTTP status; the body names it for a reader.
    public static Reply Fail(string root, string message, int status = 404) => Xml(new XElement(root, new XElement("error", message)), status);
}

class Scripts(Store store)
{
    const string Refusal = "this server grants no licences";

    public Reply Run(string script, Call c) => script switch
    {
        "versionselection.php" when c.Has("availableproductsalldivisions") => Products(c),
        "versionselection.php" when c.Has("availableversionsforproduct") => Versions(c),
        "versionselection.php" when c.Has("setversion") => SetVersion(c),
        "drp2.php" when c.Has("organisation") => Organisation(c),
        "download.php" when c.Has("checksum") => Checksum(c),
        "download.php" when c.Has("file") => Download(c),
        "check_updated_installer.php" when c.Has("installationmanager") => Installer(c),
        "activate.php" when c.Has("unactivated") => Unactivated(c),
        "activate.php" when c.Has("activate") => Result("activateentitlements", false, Activation(c)),
        "activate.php" when c.Has("setinstalldate") => Result("setinstalldate", false,
            $"Serial {c["serial_no"]} holds no licence for {c["product"]}, so no install date is set"),
        "optional_licenses.php" when c.Has("add") => OptionalLicense(c),
        "claim_demos.php" when c.Has("list") => Demos(c),
        "claim_demos.php" when c.Has("claim") => Claim(c),
        "relinquish_licenses.php" when c.Has("list") => Releasable(c),
        "relinquish_licenses.php" when c.Has("relinquish") => Relinquish(c),
        _ => Reply.Fail("error", $"No such call: {script}{c.Http.Request.QueryString}", 400),
    };

    Reply Products(Call c)
    {
        var products = store.Products.Where(p => Offers(p, "brands", c["im_brand"]) && Offers(p, "hardware", c["hardware"])
            && (c["licensing_method"] == "" || A(p, "licensing_method").Equals(c["licensing_method"], StringComparison.OrdinalIgnoreCase))
            && (!c.Has("show_licensed_only") || Licensed(c["serial"], p)));
        return Reply.Xml(new XElement("AvailableProducts", products.Select(p => new XElement("Product",
            new XElement("Display", A(p, "display")),
            new XElement("Key", A(p, "key")),
            new XElement("WarrantyTag", A(p, "warranty_tag")),
            new XElement("LicensingMethod", A(p, "licensing_method")),
            new XElement("Division", A(p.Parent!, "name")),
            new XElement("DivisionRootUrl", c.Root + A(p.Parent!, "root")),
            new XElement("IsDemoProduct", Flag(p.Elements("demo").Any())),
            new XElement("LicensedForProduct", Flag(Licensed(c["serial"], p)))))));
    }

    Reply Versions(Call c)
    {
        var product = store.Product(c["product"]);
        if (product == null)
            return Reply.Fail("AvailableVersions", $"Unknown product {c["product"]}");
        var versions = Offers(product, "hardware", c["hardware"]) ? product.Elements("version") : [];
        return Reply.Xml(new XElement("AvailableVersions", versions.Select(v => new XElement("Version",
            new XElement("Display", A(v, "display")), new XElement("Key", A(v, "key"))))));
    }

    Reply SetVersion(Call c)
    {
        var division = store.DivisionAt(c.Prefix, "root");
        var version = (division?.Elements("product") ?? store.Products).Elements("version").FirstOrDefault(v => A(v, "key") == c["version"]);
        if (version == null || c["serial"] == "")
            return Reply.Xml(new XElement("SetVersion", new XElement("success", "false"), new XElement("Success", "false"),
                new XElement("error", $"Unknown version {c["version"]}")), 404);
        store.Select(c["serial"], version);
        return Reply.Xml(new XElement("SetVersion", new XElement("success", "true"), new XElement("Success", "true")));
    }

    Reply Organisation(Call c)
    {
        var division = store.DivisionAt(c.Prefix, "root") ?? store.Selected(c["serial"])?.Parent?.Parent;
        if (division == null)
            return Reply.Fail("drp", $"No division at {c.Prefix}");
        return Reply.Xml(new XElement("drp",
            new XElement("Organisation", c.Root + A(division, "organisation")),
            new XElement("JproxyServer", c.Root),
            new XElement("JproxyServerInternal", c.Root),
            new XElement("TccServer", "")));
    }

    Reply Checksum(Call c)
    {
        var bytes = store.File(c["file"], c["serial_no"], c.Prefix);
        if (bytes == null)
            return Reply.Fail("mdtp", $"No file {c["file"]} for serial {c["serial_no"]}");
        var md5 = Convert.ToHexStringLower(MD5.HashData(bytes));
        return Reply.Xml(new XElement("mdtp", new XElement("checksum",
            new XElement("name", c["file"]), new XElement("size", bytes.Length),
            new XElement("md5", md5), new XElement("checksum", md5))));
    }

    Reply Download(Call c)
    {
        var bytes = store.File(c["file"], c["serial_no"], c.Prefix);
        if (bytes == null)
            return Reply.Fail("mdtp", $"No file {c["file"]} for serial {c["serial_no"]}");
        var offset = (int)Math.Clamp(long.TryParse(c["offset"], out var o) ? o : 0, 0, bytes.Length);
        var size = (int)Math.Clamp(long.TryParse(c["size"], out var s) ? s : bytes.Length, 0, bytes.Length - offset);
        return new Reply(200, bytes[offset..(offset + size)], "application/octet-stream");
    }

    // Only a licensed device is offered the licensed installer; VersionNumber is what the app reads.
    Reply Installer(Call c)
    {
        var licensed = Licensed(c["serial"], null);
        return Reply.Xml(new XElement("checkupdatedinstaller",
            new XElement("prereleaseavailable", Flag(licensed)),
            new XElement("jproxyserver", c.Root),
            new XElement("VersionNumber", licensed ? c.Root : "")));
    }

    Reply Unactivated(Call c)
    {
        if (store.Product(c["product"]) == null)
            return Result("unactivatedentitlements", false, $"Unknown product {c["product"]}");
        var parts = store.Entitlements(c["serial_no"], c["product"]).ToList();
        return Reply.Xml(new XElement("unactivatedentitlements",
            parts.Select(p => new XElement("unactivatedentitlement", new XElement("oraclepartnumber", p))),
            new XElement("success", "true"),
            new XElement("message", $"{parts.Count} entitlement(s) of {c["product"]} waiting for activation on {c["serial_no"]}")));
    }

    string Activation(Call c)
    {
        var parts = store.Entitlements(c["serial_no"], c["product"]).ToList();
        return parts.Count == 0 ? $"No entitlements of {c["product"]} wait for activation on {c["serial_no"]}"
            : $"Entitlements {string.Join(", ", parts)} cannot be activated on {c["serial_no"]}: {Refusal}";
    }

    Reply OptionalLicense(Call c) => Reply.Xml(new XElement("AddOptionalLicense", new XElement("optionallicense",
        new XElement("failure", $"Optional licence {c["partnumber"]} cannot be added to {c["serial_no"]}: {Refusal}"))));

    Reply Demos(Call c)
    {
        var product = store.Product(c["product"]);
        var demos = product?.Elements("demo").Select(d => d.Value).ToList() ?? [];
        return Reply.Xml(new XElement("listdemos",
            new XElement("demos", demos.Select(d => new XElement("demo", d))),
            new XElement("success", Flag(product != null)),
            new XElement("is_under_warranty", "false"),
            new XElement("error", product == null ? $"Unknown product {c["product"]}" : ""),
            new XElement("message", product == null ? $"Unknown product {c["product"]}"
                : $"{demos.Count} customer demo(s) of {c["product"]} offered for {c["serial_no"]}")));
    }

    Reply Claim(Call c)
    {
        var demo = c.Body.Trim().Trim('"');
        var offered = store.Product(c["product"])?.Elements("demo").Any(d => d.Value == demo) == true;
        return Result("claimdemos", false, offered ? $"Demo {demo} cannot be claimed on {c["serial_no"]} for {c["userid"]}: {Refusal}"
            : $"Product {c["product"]} offers no demo {demo}");
    }

    // Nothing is licensed, so nothing can be released.
    Reply Releasable(Call c) => Reply.Xml(new XElement("relinquishlicenses",
        new XElement("success", "true"),
        new XElement("message_id", "NO_LICENCES"),
        new XElement("parts"),
        new XElement("is_under_warranty", "false"),
        new XElement("warranty_date_utc", ""),
        new XElement("is_within_restricted_period_of_activation", "false"),
        new XElement("message", $"Serial {c["serial_no"]} holds no licences of {c["product"]} that {c["userid"]} ({c["contactid"]}) can relinquish")));

    Reply Relinquish(Call c)
    {
        string parts;
        try
        {
            parts = string.Join(", ", JsonDocument.Parse(c.Body).RootElement.GetProperty("partNumbers").EnumerateArray().Select(p => p.GetString()));
        }
        catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException)
        {
            parts = c.Body;
        }
        return Reply.Xml(new XElement("relinquishlicenses", new XElement("success", "false"),
            new XElement("message", $"Serial {c["serial_no"]} holds no licence for {parts}; nothing was relinquished"),
            new XElement("LicenseFileAvailable", "false")));
    }

    static Reply Result(string root, bool success, string message) =>
        Reply.Xml(new XElement(root, new XElement("success", Flag(success)), new XElement("message", message)));

    static bool Offers(XElement product, string attribute, string value) =>
        value == "" || product.Attribute(attribute) == null
        || A(product, attribute).Split(' ').Contains(value, StringComparer.OrdinalIgnoreCase);

    static string Flag(bool value) => XmlConvert.ToString(value);
}

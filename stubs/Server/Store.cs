// Stand-in for the server's catalogue, file store and records: the divisions, products, versions,
// demos and pending entitlements of data/catalogue.xml, the files of data/files (a folder named
// *.apk is built with aapt from its AndroidManifest.xml, *.zip and *.tar folders are packed, at
// start, into the cache folder), license files, and the version each serial has set.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Formats.Tar;
using System.IO.Compression;
using System.Xml.Linq;

namespace Server;

class Store
{
    const string Framework = "/usr/share/android-framework-res/framework-res.apk";
    readonly string data;
    readonly XElement catalogue;
    readonly Dictionary<string, string> files = new();
    readonly ConcurrentDictionary<string, XElement> selected = new();
    readonly string issued = DateTime.UtcNow.ToString("yyyy-MM-dd");

    public Store(string data, string cache)
    {
        this.data = data;
        catalogue = XElement.Load(Path.Combine(data, "catalogue.xml"));
        var root = Path.Combine(data, "files");
        Collect(root, root, cache);
    }

    public IEnumerable<XElement> Products => catalogue.Elements("division").Elements("product");

    public XElement? Product(string key) => Products.FirstOrDefault(p => A(p, "key") == key);

    public XElement? DivisionAt(string prefix, string attribute) =>
        catalogue.Elements("division").FirstOrDefault(d => prefix == "/" + A(d, attribute));

    public IEnumerable<string> Entitlements(string serial, string product) =>
        catalogue.Elements("serial").Where(s => A(s, "number") == serial)
            .Elements("entitlement").Where(e => A(e, "product") == product).Select(e => e.Value);

    // The device licence: this server licenses nothing, so every serial gets an unlicensed file.
    public static bool Licensed(string serial, XElement? product) => false;

    public XElement? Selected(string serial) => selected.GetValueOrDefault(serial);

    public void Select(string serial, XElement version) => selected[serial] = version;

    // The bytes of a file as the download script serves it to this serial under this path prefix.
    public byte[]? File(string name, string serial, string prefix)
    {
        if (name == "license.xml")
            return System.Text.Encoding.UTF8.GetBytes(License(serial).ToString() + "\n");
        if (name == "xml/downloads.xml")
        {
            var organisation = DivisionAt(prefix, "organisation");
            var version = Selected(serial);
            var list = organisation == null ? A(catalogue, "app_list")
                : version != null && version.Parent!.Parent == organisation ? A(version, "list") : null;
            return list == null ? null : System.IO.File.ReadAllBytes(Path.Combine(data, list));
        }
        return files.TryGetValue(name, out var path) ? System.IO.File.ReadAllBytes(path) : null;
    }

    XElement License(string serial) => new("license",
        new XElement("serialnumber", Licensed(serial, null) ? serial : "UNLICENSED"),
        new XElement("issued", issued),
        new XElement("warrantyexpiration", new XElement("receiverfirmware", "")),
        new XElement("signature", ""));

    void Collect(string dir, string root, string cache)
    {
        foreach (var file in Directory.GetFiles(dir))
            files[Name(root, file)] = file;
        foreach (var sub in Directory.GetDirectories(dir))
        {
            var kind = Path.GetExtension(sub);
            if (kind is not (".apk" or ".zip" or ".tar"))
            {
                Collect(sub, root, cache);
                continue;
            }
            var output = Path.Combine(cache, Name(root, sub));
            Directory.CreateDirectory(Path.GetDirectoryName(output)!);
            if (kind == ".zip")
                ZipFile.CreateFromDirectory(sub, output);
            else if (kind == ".tar")
                TarFile.CreateFromDirectory(sub, output, false);
            else
                Aapt(Path.Combine(sub, "AndroidManifest.xml"), output);
            files[Name(root, sub)] = output;
        }
    }

    static void Aapt(string manifest, string output)
    {
        var aapt = Process.Start(new ProcessStartInfo("aapt", ["package", "-f", "-M", manifest, "-I", Framework, "-F", output])
            { RedirectStandardError = true })!;
        var error = aapt.StandardError.ReadToEnd();
        aapt.WaitForExit();
        if (aapt.ExitCode != 0)
            throw new InvalidOperationException($"aapt failed on {manifest}: {error}");
    }

    static string Name(string root, string path) => Path.GetRelativePath(root, path).Replace('\\', '/');

    public static string A(XElement e, string name) => (string?)e.Attribute(name) ?? "";
}

// Stand-in helper (not Android API): the simulated device's storage folder and the app's manifest, R.txt and resource files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android
{
    internal static class Device
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android", AppNs = "http://schemas.android.com/apk/res-auto";
        static string root;
        static XElement manifest;

        internal static string Root => root ??= Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("MILATRO_DEVICE_DIR") is { Length: > 0 } dir
            ? dir : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".milatro-device")).FullName;

        internal static string Dir(params string[] parts) => Directory.CreateDirectory(Path.Combine(parts.Prepend(Root).ToArray())).FullName;

        internal static string AppFile(params string[] parts) => Path.Combine(parts.Prepend(AppContext.BaseDirectory).ToArray());

        static XElement Manifest => manifest ??= XDocument.Load(AppFile("AndroidManifest.xml")).Root;
        internal static string Package => (string)Manifest.Attribute("package");
        internal static int VersionCode => (int?)Manifest.Attribute(AndroidNs + "versionCode") ?? 0;
        internal static string VersionName => (string)Manifest.Attribute(AndroidNs + "versionName");

        static string PackageList => Path.Combine(Root, "packages.list");

        // Installed packages, one "name<TAB>versionCode<TAB>versionName" line each.
        internal static Dictionary<string, (int code, string name)> Packages() =>
            !File.Exists(PackageList) ? new Dictionary<string, (int, string)>() : File.ReadLines(PackageList).Select(l => l.Split('\t')).Where(p => p.Length == 3)
                .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => (int.Parse(g.Last()[1]), g.Last()[2]));

        internal static void Install(string package, int code, string name)
        {
            var list = Packages();
            list[package] = (code, name);
            File.WriteAllLines(PackageList, list.Select(p => $"{p.Key}\t{p.Value.code}\t{p.Value.name}"));
        }

        static string PermissionList => Path.Combine(Root, "permissions.list");
        internal static bool Granted(string permission) => File.Exists(PermissionList) && File.ReadLines(PermissionList).Contains(permission);
        internal static void Grant(string permission) { if (!Granted(permission)) File.AppendAllLines(PermissionList, new[] { permission }); }
    }
}

namespace Android.Content.Res
{
    // The app's resources: R.txt gives the ids, Resources/ next to the app assembly the values, layouts and menus.
    internal static class AppResources
    {
        static Dictionary<int, (string type, string name)> names;
        static Dictionary<(string, string), int> ids;
        static List<XElement> values;

        static void Load()
        {
            lock (typeof(AppResources))
            {
                if (names != null) return;
                var n = new Dictionary<int, (string, string)>();
                ids = new Dictionary<(string, string), int>();
                var file = Device.AppFile("R.txt");
                if (File.Exists(file))
                    foreach (var p in File.ReadLines(file).Select(l => l.Split(' ')).Where(p => p.Length == 4 && p[0] == "int"))
                    {
                        int id = Convert.ToInt32(p[3], 16);
                        n[id] = (p[1], p[2]);
                        ids[(p[1], p[2])] = id;
                    }
                names = n;
            }
        }

        internal static string Name(int id, params string[] types)
        {
            Load();
            return names.TryGetValue(id, out var n) && (types.Length == 0 || types.Contains(n.type)) ? n.name
                : throw new Resources.NotFoundException($"Resource ID #0x{id:x}");
        }

        internal static string IdName(int id) { Load(); return names.TryGetValue(id, out var n) && n.type == "id" ? n.name : null; }

        internal static int Id(string type, string name) { Load(); return ids.TryGetValue((type, name), out var id) ? id : 0; }

        internal static XDocument Xml(string folder, string name)
        {
            var file = Device.AppFile("Resources", folder, name + ".xml");
            return File.Exists(file) ? XDocument.Load(file) : throw new Resources.NotFoundException(file);
        }

        static XElement Value(string type, string name)
        {
            var dir = Device.AppFile("Resources", "values");
            values ??= Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()).ToList() : new List<XElement>();
            return values.LastOrDefault(e => e.Name.LocalName == type && (string)e.Attribute("name") == name)
                ?? throw new Resources.NotFoundException($"{type}/{name}");
        }

        internal static string String(int id) => String(Name(id, "string"));

        static string String(string name)
        {
            var s = Value("string", name).Value.Trim();
            if (s.StartsWith("@string/")) return String(s.Substring(8));
            s = s.Length > 1 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : Regex.Replace(s, @"\s+", " ");
            return Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        // A layout or menu text: "@string/x" or the literal.
        internal static string Text(string value) => value != null && value.StartsWith("@string/") ? String(value.Substring(8)) : value;

        internal static int Color(int id) => Color(Name(id, "color"));

        static int Color(string name)
        {
            var v = Value("color", name).Value.Trim();
            if (v.StartsWith("@color/")) return Color(v.Substring(7));
            var hex = v.TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            return unchecked((int)uint.Parse(hex.Length == 6 ? "ff" + hex : hex, NumberStyles.HexNumber));
        }

        internal static Drawable Drawable(int id) => new Drawable(Name(id, "drawable", "mipmap", "color"));
    }
}

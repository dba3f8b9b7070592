// Stand-in of Android.Content.PM (PackageManager over the device's package list, the package installer) and Android.Content.Res (Resources, AssetManager).
using System;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;

namespace Android.Content.PM
{
    /// <summary>
    /// Imitates PackageManager over the device's packages.list, along with an installer that runs
    /// aapt on the APK, refuses a version lower than the installed one and answers the caller on
    /// the main looper; Resources and AssetManager read the app's R.txt, resource and asset files.
    /// </summary>
    [Flags]
    public enum PackageInfoFlags { Configurations = 16384 }

    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum ConfigChanges { Locale = 4 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        PackageManager() { }

        // The app itself is installed with its manifest's version unless a newer one was installed over it.
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var found = Device.Packages().TryGetValue(packageName, out var p);
            if (packageName == Device.Package && (!found || p.code < Device.VersionCode)) (found, p) = (true, (Device.VersionCode, Device.VersionName));
            return found ? new PackageInfo { PackageName = packageName, VersionCode = p.code, VersionName = p.name } : throw new NameNotFoundException(packageName);
        }

        // The system's package installer: covers the caller, installs the APK as aapt reads it, shows what it did and answers Ok, or Canceled when that fails.
        internal static void Install(Activity caller, Android.Net.Uri apk, int requestCode)
        {
            var main = Looper.MainLooper;
            main.Post(() =>
            {
                caller?.Cover();
                main.Post(() =>
                {
                    var installed = InstallApk(apk?.FilePath);
                    var ok = installed != null;
                    DeviceScreen.Record("package installer: " + (installed ?? "not installed " + apk));
                    if (caller == null) return;
                    if (requestCode >= 0) caller.AddResult(requestCode, ok ? Result.Ok : Result.Canceled, null);
                    caller.Uncover();
                });
            });
        }

        // "installed <package> <versionName>", or null when it is not installed.
        static string InstallApk(string path)
        {
            try
            {
                var info = new ProcessStartInfo("aapt") { RedirectStandardOutput = true, RedirectStandardError = true };
                foreach (var a in new[] { "dump", "badging", path }) info.ArgumentList.Add(a);
                using var aapt = Process.Start(info);
                var errors = aapt.StandardError.ReadToEndAsync();
                var m = Regex.Match(aapt.StandardOutput.ReadToEnd(), @"^package: name='([^']+)' versionCode='(\d*)' versionName='([^']*)'", RegexOptions.Multiline);
                aapt.WaitForExit();
                if (aapt.ExitCode != 0 || !m.Success) return null;
                int code = m.Groups[2].Value.Length > 0 ? int.Parse(m.Groups[2].Value) : 0;
                try
                {
                    if (Instance.GetPackageInfo(m.Groups[1].Value, 0).VersionCode > code) return null;
                }
                catch (NameNotFoundException) { }
                Device.Install(m.Groups[1].Value, code, m.Groups[3].Value);
                return $"installed {m.Groups[1].Value} {m.Groups[3].Value}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        Resources() { }

        public string GetString(int id) => AppResources.String(id);
        /// <summary>
        /// The defPackage argument is ignored and a qualified "type/name" is not split here, unlike
        /// Android, which accepts such names.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => AppResources.Id(defType, name);

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string name) : base(name) { }
        }
    }

    // The app's assets: the Assets folder beside the app assembly.
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        AssetManager() { }

        /// <summary>
        /// A missing asset throws a plain Java.Lang.Exception here, where Android throws
        /// FileNotFoundException.
        /// </summary>
        public System.IO.Stream Open(string fileName) => System.IO.File.Exists(Device.AppFile("Assets", fileName)) ? System.IO.File.OpenRead(Device.AppFile("Assets", fileName))
            : throw new Java.Lang.Exception("java.io.FileNotFoundException: " + fileName);
    }
}

/*
 * Holds what every test in the "core" collection shares: app services registered in the MvvmCross
 * IoC container, a temporary root holding the device, downloads and log folders, and a server
 * process started with its port and data folder. The constructor copies the server's shipped data,
 * adds the test files, starts the server and blocks until its port accepts connections. Dispose
 * kills the server tree and deletes the root. Program finds built programs by walking up to the
 * solution folder.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Sockets;
using System.Reflection;
using MilaTro.Core.Application;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;

namespace MilaTro.Tests;

/// <summary>
/// The app's services in the IoC container, a device folder, and the server stand-in at the address
/// the app's settings name, serving a data folder made here.
/// </summary>
public sealed class CoreFixture : IDisposable
{
    public const string Serial = "5701A00123";
    /// <summary>
    /// The server is started on this address's port, so the app and the server meet without any
    /// extra setting.
    /// </summary>
    public readonly string Url = LicenseFolders.serverUri(null);
    public readonly string Root = Directory.CreateTempSubdirectory("milatro-core-tests-").FullName;
    public readonly Packages Installed = new();
    readonly Process server;

    public string Downloads => Path.Combine(Root, "downloads");

    public CoreFixture()
    {
        // Set before anything reads it, so the app's device folder lies under Root and is deleted
        // along with it.
        Environment.SetEnvironmentVariable("MILATRO_DEVICE_DIR", Path.Combine(Root, "device"));
        MvxIoCProvider.Initialize();
        Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        // DispatchProxy.Create builds an ILanguageLocaliser whose every call goes through
        // Texts.Invoke.
        Mvx.IoCProvider.RegisterSingleton(DispatchProxy.Create<ILanguageLocaliser, Texts>());
        Mvx.IoCProvider.RegisterSingleton<IApplicationPaths>(new Paths(Root));
        Mvx.IoCProvider.RegisterSingleton<IPackageManager>(Installed);

        // The stand-in's own data (catalogue, package lists, files), and files of these tests.
        var data = Path.Combine(Root, "data");
        var shipped = Path.Combine(Path.GetDirectoryName(Program("Server"))!, "data");
        foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }
        // The files/docs folder has to exist already from the copy above, because WriteAllText
        // does not create folders.
        File.WriteAllText(Path.Combine(data, "files", "docs", "notes.txt"), "field notes");
        // One entry lies in a subfolder; the other entry's path climbs above the folder it would
        // unpack into. The install tab test expects north/area.txt on the sdcard.
        using (var zip = ZipFile.Open(Path.Combine(data, "files", "maps.zip"), ZipArchiveMode.Create))
            foreach (var name in new[] { "north/area.txt", "../outside.txt" })
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    writer.Write(name);

        var port = new Uri(Url).Port;
        Assert.False(Listening(port), $"Port {port} is taken; the tests start their own server there.");
        var start = new ProcessStartInfo("dotnet", [Program("Server")])
            { RedirectStandardOutput = true };
        start.Environment["MILATRO_SERVER_PORT"] = port.ToString();
        start.Environment["MILATRO_SERVER_DATA"] = data;
        server = Process.Start(start)!;
        // Reading stdout asynchronously keeps its pipe drained, so the server never blocks on a
        // full buffer.
        server.BeginOutputReadLine();
        // Polls every 100 ms. The assertion fails if the server exits, or once wait passes 300,
        // which is about 30 s.
        for (var wait = 0; !Listening(port); wait++)
        {
            Assert.False(server.HasExited || wait > 300, "The server stand-in did not start.");
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// The built program of a stand-in, in the configuration of these tests.
    /// </summary>
    public static string Program(string stub)
    {
        // Example: with a base directory of .../tests/MilaTro.Tests/bin/Debug/net10.0/, bin
        // becomes .../bin/Debug. Its name, Debug, selects the same configuration, giving
        // stubs/Server/bin/Debug/net10.0/Server.dll under the folder that holds MilaTro.sln.
        var bin = Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))!;
        var solution = bin;
        while (!File.Exists(Path.Combine(solution, "MilaTro.sln")))
            solution = Path.GetDirectoryName(solution)!;
        return Path.Combine(solution, "stubs", stub, "bin", Path.GetFileName(bin), "net10.0", stub + ".dll");
    }

    /// <summary>
    /// Returns true once a TCP connection to the local port succeeds; a refused connection throws
    /// SocketException and returns false.
    /// </summary>
    static bool Listening(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        // Kill(true) ends the server and its child processes before the folder it serves from is
        // deleted.
        server.Kill(true);
        server.WaitForExit();
        Directory.Delete(Root, true);
    }

    /// <summary>
    /// Every localised text is its member's name; Localise returns the key.
    /// </summary>
    public class Texts : DispatchProxy
    {
        /// <summary>
        /// A call with one argument returns that argument, so a localise call gives back its key.
        /// Any other call returns the method name with get_ removed, so a text property named Error
        /// reads "Error".
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) => args.Length == 1 ? args[0] : method.Name.Replace("get_", "");
    }

    class Paths(string root) : IApplicationPaths
    {
        public string LogDirectoryAbsolutePath => Path.Combine(root, "logs");
        public string ApplicationDirectoryName => "Installation-Manager";
        public string LogFileName => "installation-manager-log.txt";
        public string RentaDexLogDirectoryAbsolutePath => Path.Combine(root, "rentadex");
        public string TempDownloadsAbsolutePath => Path.Combine(root, "downloads");
    }

    /// <summary>
    /// Installed packages by name: (versionCode, versionName).
    /// </summary>
    public class Packages : Dictionary<string, (int code, string name)>, IPackageManager
    {
        public bool DoesPackageExist(string packageName) => ContainsKey(packageName);
        /// <summary>
        /// The version getters use the indexer, which throws KeyNotFoundException for a name never
        /// added. DoesPackageExist is the check that does not throw.
        /// </summary>
        public int GetPackageVersionCode(string packageName) => this[packageName].code;
        public string GetPackageVersionName(string packageName) => this[packageName].name;
    }
}

/// <summary>
/// xUnit creates one CoreFixture for all classes in this collection and disposes it after the last
/// test. Tests run one at a time because they share the server port, the IoC container and the
/// device folder variable.
/// </summary>
[CollectionDefinition("core", DisableParallelization = true)]
public class CoreCollection : ICollectionFixture<CoreFixture>;

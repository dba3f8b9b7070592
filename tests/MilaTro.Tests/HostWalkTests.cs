using System.Diagnostics;
using System.Text;

namespace MilaTro.Tests;

/// <summary>
/// The README's walk, typed into the host program on a fresh device against the server stand-in:
/// start, allow the permissions, accept the licence agreement, choose the controller, see its products.
/// </summary>
[Collection("core")]
public class HostWalkTests
{
    [Fact]
    public void TypedCommandsWalkFromTheAgreementToTheProductList()
    {
        using var host = new HostProcess();
        host.Type(null, "permission request: READ_PHONE_STATE, WRITE_EXTERNAL_STORAGE, READ_EXTERNAL_STORAGE");
        host.Type("allow", "button eula_accept \"Accept\"");
        host.Type("tap eula_accept", "fragment ProductTypeSelectorFragment in content_frame");
        var products = host.Type("tap controller_option", "list product_list (4 items)");
        Assert.Contains("[x] controller_option", products);
        Assert.Contains("0: Brimeto Access\n", products);
        Assert.Contains("1: Brimeto Access WSP\n", products);
        Assert.DoesNotContain("crash:", host.Output);
    }

    /// <summary>The host program on a fresh device, with the stand-ins' settings given.</summary>
    internal sealed class HostProcess : IDisposable
    {
        public readonly string Device = Directory.CreateTempSubdirectory("milatro-host-device-").FullName;
        readonly StringBuilder output = new();
        readonly Process process;

        public HostProcess(params (string name, string value)[] settings)
        {
            var start = new ProcessStartInfo("dotnet", [CoreFixture.Program("Host")])
                { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["MILATRO_DEVICE_DIR"] = Device;
            foreach (var (name, value) in settings)
                start.Environment[name] = value;
            process = Process.Start(start)!;
            process.OutputDataReceived += (_, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.ErrorDataReceived += (_, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        // Types the command (none: just looks), then looks again until the screen shows the text; answers what was shown since the command.
        public string Type(string command, string shows)
        {
            var from = Output.Length;
            for (var wait = 0; wait < 60; wait++)
            {
                if (command != null || wait % 10 == 9)
                    process.StandardInput.WriteLine(command ?? "show");
                command = null;
                Thread.Sleep(500);
                var shown = Output[from..];
                if (shown.Contains(shows))
                    return shown;
            }
            Assert.Fail($"The host did not show \"{shows}\":\n{Output}");
            return null;
        }

        public void Dispose()
        {
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(10000))
                process.Kill(true);
            process.WaitForExit();
            Directory.Delete(Device, true);
        }
    }
}

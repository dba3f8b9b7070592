/*
 * Drives RentaDexOperations against a simulated GNSS receiver that listens on a port path inside a
 * fresh temp folder, and reads each operation's outcome from the XML the operation reports. Each
 * call through Run builds a new operations object. The receiver and the folder last for one test
 * and are removed in Dispose. Several tests read the receiver info first, so their later
 * operations run after a receiver read. FaultyReceiver lets a test rewrite chosen reply sentences
 * to force checksum, field-count and silence failures.
 */
using System.Formats.Tar;
using System.Xml.Linq;
using GnssReceiver;
using RentaDex;
using static RentaDex.RentaDexDefinitions.TIMErrorCodeEnum;

namespace MilaTro.Tests;

/// <summary>
/// The receiver operations of 007 over a real pseudo-terminal, against the receiver stand-in. The
/// library keeps its link in static state, so these and the app's own reads run one after another
/// (one collection).
/// </summary>
[Collection("core")]
public class ReceiverOperationsTests : IDisposable
{
    /// <summary>The stand-in with its replies passed through Fault (body, framed sentence).</summary>
    internal class FaultyReceiver : Receiver
    {
        /// <summary>
        /// By default the framed sentence passes through unchanged. A test may swap this mid-test,
        /// and the swap stays in force for every later reply in that test, because nothing resets
        /// it.
        /// </summary>
        public Func<string, string, string> Fault = (body, sentence) => sentence;
        /// <summary>
        /// Fault gets both the unframed body, which tests match by prefix, and the sentence that
        /// base.Sentence framed from it. A fault can therefore corrupt either the framing or the
        /// fields.
        /// </summary>
        protected override string Sentence(string body) => Fault(body, base.Sentence(body));
    }

    /// <summary>
    /// Each test instance gets its own temp folder. It is both the directory of the port and the
    /// log folder handed to every operation.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("milatro-rx").FullName;
    private readonly FaultyReceiver receiver = new();
    /// <summary>
    /// The port path is a file name inside the folder, so the receiver's link lives there and is
    /// deleted along with it.
    /// </summary>
    private string Port => Path.Combine(folder, "ttyHSL1");

    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts its own receiver before any
    /// operation runs.
    /// </summary>
    public ReceiverOperationsTests() => receiver.Start(Port);

    public void Dispose()
    {
        // The receiver is stopped first, and then the folder is deleted recursively with the port
        // path in it.
        receiver.Dispose();
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Runs one operation and returns the last XML it reported through OnReportResult, parsed. The
    /// bool the operation returns is ignored, and the method returns null if nothing was reported.
    /// </summary>
    private XElement Run(Func<RentaDexOperations, string, bool> operation)
    {
        var operations = new RentaDexOperations();
        XElement result = null;
        operations.OnReportResult += xml => result = XElement.Parse(xml);
        operation(operations, folder);
        return result;
    }

    private XElement ReadInfo() => Run((o, log) => o.GetReceiverInfo(Port, log));

    /// <summary>
    /// Error codes are compared as the enum's integer value written as text, which is how they
    /// appear in the ErrorCode element.
    /// </summary>
    private static string Code(RentaDexDefinitions.TIMErrorCodeEnum code) => ((int)code).ToString();

    [Fact]
    public void ReceiverInfoIsRead()
    {
        var info = ReadInfo();

        // An ErrorCode of 0 marks success. The remaining values are the simulated receiver's
        // identity and firmware.
        Assert.Equal("0", info.Element("ErrorCode").Value);
        Assert.Equal("TDC650", info.Element("ProductName").Value);
        Assert.Equal("5740R00456", info.Element("SerialNumber").Value);
        Assert.Equal("106960-31", info.Element("ProductNumber").Value);
        Assert.Equal("External", info.Element("PowerSource").Value);
        var system = info.Element("System");
        Assert.Equal("5.44", system.Element("FirmwareVersion").Value);
        Assert.Equal("12/05/2023", system.Element("FirmwareDate").Value);
        Assert.Equal("31/12/2026", system.Element("FirmwareWarranty").Value);
        Assert.Equal("1.02", system.Element("SubSystems").Element("BOOT").Element("FWVersion").Value);
        Assert.Equal("7QF2M9XKD4L8P", system.Element("Options").Element("Option_RTK").Element("Code").Value);
    }

    [Fact]
    public void OptionIsNotInstalledAndKeyIsRefused()
    {
        ReadInfo();
        const string key = "ABCDEFGHJKLMN";

        // ABCDEFGHJKLMN is 13 characters long. The check reports it as not installed and not up to
        // date, and installing it fails but still echoes the key back.
        var check = Run((o, log) => o.IsOptionInstalled(key, log));
        Assert.Equal(Code(TIMErrorOptionsNotInstalled), check.Element("ErrorCode").Value);
        Assert.Equal("False", check.Element("OptionUpToDate").Value);

        var set = Run((o, log) => o.SetOption(key, log));
        Assert.Equal(Code(TIMErrorOptionsInstallation), set.Element("ErrorCode").Value);
        Assert.Equal(key, set.Element("OptionPassword").Value);

        // Appending -X makes the key 15 characters long. That gives a passcode-length code instead
        // of an installation error.
        Assert.Equal(Code(TIMErrorOptionsPasscodeLength), Run((o, log) => o.SetOption(key + "-X", log)).Element("ErrorCode").Value);
    }

    [Fact]
    public void RepliesWithBadChecksumOrFieldCountFailTheRead()
    {
        // Inserting F after the asterisk changes the checksum of the RID reply only. The read then
        // reports a connection failure and writes no System element.
        receiver.Fault = (body, sentence) => body.StartsWith("PASHR,RID") ? sentence.Replace("*", "*F") : sentence;
        var info = ReadInfo();
        Assert.Equal(Code(TIMErrorConnectionFailed), info.Element("ErrorCode").Value);
        Assert.Null(info.Element("System"));

        // An extra 0 field changes the field count of the HID reply. The error string names the
        // reply and the count it got.
        receiver.Fault = (body, sentence) => body.StartsWith("PASHR,TST,HID") ? sentence.Replace("HID,", "HID,0,") : sentence;
        info = ReadInfo();
        Assert.Equal(Code(TIMErrorCommunication), info.Element("ErrorCode").Value);
        Assert.Equal("Answer HID not enough fields (6).", info.Element("ErrorString").Value);
    }

    [Fact]
    public void UnansweredCommandsFailTheOperation()
    {
        ReadInfo();
        // An empty sentence means nothing comes back for OPT,CHK. The check fails as a
        // communication error and still names the operation that ran.
        receiver.Fault = (body, sentence) => body.StartsWith("PASHR,OPT,CHK") ? "" : sentence;
        var check = Run((o, log) => o.IsOptionInstalled("ABCDEFGHJKLMN", log));
        Assert.Equal(Code(TIMErrorCommunication), check.Element("ErrorCode").Value);
        Assert.Equal("IsOptionInstalled", check.Element("OperationName").Value);

        // Silence on RID fails the whole read with the same connection-failure code as a bad RID
        // checksum.
        receiver.Fault = (body, sentence) => body.StartsWith("PASHR,RID") ? "" : sentence;
        Assert.Equal(Code(TIMErrorConnectionFailed), ReadInfo().Element("ErrorCode").Value);
    }

    [Fact]
    public void FirmwareIsUpgraded()
    {
        const string file = "tdc650_5.45.tar";
        // The firmware file is a tar archive in the folder holding a single 5000-byte entry. The
        // operation receives the folder and the file name separately.
        using (var tar = new TarWriter(File.Create(Path.Combine(folder, file))))
        {
            var entry = new PaxTarEntry(TarEntryType.RegularFile, "firmware.bin") { DataStream = new MemoryStream(new byte[5000]) };
            tar.WriteEntry(entry);
        }
        ReadInfo();

        var result = Run((o, log) => o.UpdateReceiverFirmware(folder, file, log));

        Assert.Equal("0", result.Element("ErrorCode").Value);
        // A second read after the upgrade shows 5.45, the version the file name carries.
        Assert.Equal("5.45", ReadInfo().Element("System").Element("FirmwareVersion").Value);
    }
}

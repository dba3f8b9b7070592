/*
 * Tests the SP4 file protocol over a connection that records every outgoing byte and lets the test
 * push receiver text back in. Each request is sent first. Reply then delivers the answer and
 * raises the receive event, so the request has already parsed it when the asserts run. Covered
 * here are the binary write-block layout, the sentence checksum check, file-list and
 * identification parsing, and how write reply codes map to errors.
 */
using System.Text;
using FileTransfer;

namespace MilaTro.Tests;

/// <summary>
/// The SP4 file protocol of 004: request framing, the NMEA checksum and the reply parsers.
/// </summary>
public class FileTransferTests
{
    /// <summary>
    /// A link with nothing behind it: what a request writes is kept, and Reply feeds the answer
    /// in as the receiver would.
    /// </summary>
    private class LoopConnection : AsyncConnection
    {
        public readonly MemoryStream Sent = new();
        /// <summary>
        /// Everything a request writes builds up in Sent. Tests read it back with ToArray to
        /// compare the exact command bytes.
        /// </summary>
        public LoopConnection() { OutputStream = Sent; InputStream = new MemoryStream(); }
        /// <summary>
        /// Open, close and wait do nothing, so no request ever blocks on a real link.
        /// </summary>
        public override bool IsOpen => true;
        public override void Open() { }
        public override void Close() { }
        public override void SetReceivedBytesToWait(int bytes) { }
        public override void WaitForReceivedBytes(int milliseconds) { }

        public void Reply(string text)
        {
            // The input stream is replaced, not appended to, so each call delivers exactly the
            // given text and nothing left over from an earlier reply.
            InputStream = new MemoryStream(Encoding.ASCII.GetBytes(text));
            OnAsyncDataReceived();
        }
    }

    /// <summary>
    /// Builds a sentence the device would send: the XOR of every body character as two uppercase
    /// hex digits, then CRLF. For example, body "AB" gives 0x41 ^ 0x42 = 0x03, which becomes
    /// "$AB*03\r\n".
    /// </summary>
    private static string Sentence(string body)
    {
        byte sum = 0;
        foreach (char c in body) sum ^= (byte)c;
        return "$" + body + "*" + sum.ToString("X2") + "\r\n";
    }

    [Fact]
    public void WriteBlockIsFramedWithBigEndianFieldsAndSumChecksum()
    {
        var data = new byte[] { 0x01, 0x0D, 0x0A, 0xFF };
        var request = new Sp4FileWriteRequest(new LoopConnection(), "0", "fw.tar", data, 0x01020304, data.Length, false);
        byte[] frame = request.BinaryCommand;

        // The 29 fixed bytes are the 19-character header, a 2-byte length, a 1-byte flag, a 4-byte
        // offset, a 1-byte checksum and the CRLF.
        Assert.Equal(data.Length + 29, frame.Length);
        Assert.Equal("$PASHS,FIL,WRT,DAT,", Encoding.ASCII.GetString(frame, 0, 19));
        // The length 4 and the offset 0x01020304 are big-endian. Flag 1 is what a block not marked
        // last carries.
        Assert.Equal(new byte[] { 0x00, 0x04, 1, 0x01, 0x02, 0x03, 0x04 }, frame[19..26]);
        // The CR, LF and 0xFF data bytes go out unescaped, because the length field, not a
        // delimiter, bounds the data.
        Assert.Equal(data, frame[26..30]);
        // The checksum is the byte sum, mod 256, of everything after the text header:
        // 4+1+1+2+3+4+1+13+10+255 = 294, and 294 % 256 = 38.
        Assert.Equal((byte)((0x04 + 1 + 0x01 + 0x02 + 0x03 + 0x04 + 0x01 + 0x0D + 0x0A + 0xFF) % 256), frame[30]);
        Assert.Equal(new byte[] { 13, 10 }, frame[31..]);

        var last = new Sp4FileWriteRequest(new LoopConnection(), "0", "fw.tar", data, 0, 2, true);
        // A block marked last carries flag 0 at index 21.
        Assert.Equal(0, last.BinaryCommand[21]);
        Assert.Equal("$PASHS,FIL,WRT,OPN,0,fw.tar,0", new Sp4FileWriteRequest(new LoopConnection(), "0", "fw.tar", true).Command);
    }

    [Fact]
    public void ChecksumAcceptsOnlyMatchingSentences()
    {
        // On a match, CheckResponse returns the sentence without its checksum and CRLF. Any text
        // before the '$' is dropped.
        Assert.Equal("$PASHR,ACK", Sp4Device.CheckResponse("$PASHR,ACK*3D\r\n"));
        Assert.Equal("$PASHR,FIL,WRT,0", Sp4Device.CheckResponse("noise$PASHR,FIL,WRT,0*56\r\n"));
        // A wrong checksum or a missing hex digit yields null.
        Assert.Null(Sp4Device.CheckResponse("$PASHR,ACK*3E\r\n"));
        Assert.Null(Sp4Device.CheckResponse("$PASHR,ACK*3"));
        Assert.Null(Sp4Device.CheckResponse("$GPGGA,1*00"));
    }

    [Fact]
    public void FileListReplyIsParsedIntoFiles()
    {
        var link = new LoopConnection();
        var device = new Sp4Device(link);
        var request = (Sp4FileListRequest)device.GetFileListAsync("0");
        request.Send();
        // Both sentences arrive in one reply. Going by the asserts below, fields after the file
        // name are size, date as ddMMyyyy and time as HHmmss.
        link.Reply(Sentence("PASHR,FIL,LST,2,1,a.tar,1234,01022020,101010") + Sentence("PASHR,FIL,LST,2,0,b.log,7,31122021,235959"));

        Assert.True(request.Succeeded);
        // The query goes out with no checksum and no CRLF.
        Assert.Equal("$PASHQ,FIL,LST,0", Encoding.ASCII.GetString(link.Sent.ToArray()));
        var files = request.GetFileList(device);
        Assert.Equal(2, files.Count);
        Assert.Equal(1234, files[0].FileSize);
        Assert.Equal(new DateTime(2021, 12, 31, 23, 59, 59), files[1].FileDateTime);

        // The finished request is acknowledged before the next one starts on the same device and
        // link.
        request.Acknowledge();
        var empty = (Sp4FileListRequest)device.GetFileListAsync("0");
        empty.Send();
        // A count of zero still succeeds and gives an empty list.
        link.Reply("$PASHR,FIL,LST,0,0*50\r\n");
        Assert.True(empty.Succeeded);
        Assert.Empty(empty.GetFileList(device));

        empty.Acknowledge();
        var corrupt = (Sp4FileListRequest)device.GetFileListAsync("0");
        corrupt.Send();
        // A file line ending in checksum 00 puts the request in Failed instead of yielding a list.
        link.Reply("$PASHR,FIL,LST,1,0,a.tar,1,01022020,101010*00\r\n");
        Assert.True(corrupt.Failed);
    }

    [Fact]
    public void IdentificationChainParsesEachReplyOnceAndSucceeds()
    {
        var link = new LoopConnection();
        var device = new Sp4Device(link);
        var request = device.GetIdentificationAsync();
        request.Send();
        // Each reply answers one step of the chain: the RID query, then the PRT query, then the
        // OUT setting, answered by ACK.
        link.Reply(Sentence("PASHR,RID,SP85,4.30,P123,01012025,01012030,B1,5701A00123"));
        link.Reply(Sentence("PASHR,PRT,A,4"));
        link.Reply(Sentence("PASHR,ACK"));

        Assert.Equal("$PASHQ,RID$PASHQ,PRT$PASHS,OUT,A,OFF", Encoding.ASCII.GetString(link.Sent.ToArray()));
        Assert.True(request.Succeeded);
        Assert.True(device.GetIdentification(request));
        // The name is the first field after RID, and the serial number is the last one.
        Assert.Equal(("SP85", "5701A00123"), (device.Name, device.SerialNumber));
    }

    /// <summary>
    /// Code 0 succeeds, 11 maps to Busy, any other single code is reported as it stands, and an
    /// extra field gives UnexpectedRSP.
    /// </summary>
    [Theory]
    [InlineData("$PASHR,FIL,WRT,0*56\r\n", false, 0)]
    [InlineData("$PASHR,FIL,WRT,11*66\r\n", true, (int)FilCmdStat.Busy)]
    [InlineData("$PASHR,FIL,WRT,5*53\r\n", true, 5)]
    [InlineData("$PASHR,FIL,WRT,5,9*46\r\n", true, (int)FilCmdStat.UnexpectedRSP)]
    public void WriteReplyCodesAreReported(string reply, bool failed, int error)
    {
        var link = new LoopConnection();
        var request = new Sp4FileWriteRequest(link, "0", "fw.tar", true);
        request.Send();
        link.Reply(reply);

        Assert.Equal(failed, request.Failed);
        Assert.Equal(error, request.FilWriteError);
    }
}

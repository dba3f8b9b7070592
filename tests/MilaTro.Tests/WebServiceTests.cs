/*
 * Checks how web service classes turn server replies into a WebServiceResult that holds either a
 * Result or an Error, using CoreFixture's server URL. The tests cover a checksum query, a reply
 * that is not XML, a reply dated by a skewed clock, and downloads that keep or replace a local
 * copy or fail on a length mismatch.
 */
using System.Net;
using MilaTro.Core.Models;
using File = System.IO.File;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.WebServices;

namespace MilaTro.Tests;

/// <summary>
/// How replies of the server stand-in become results or errors, and the download rules.
/// </summary>
[Collection("core")]
public class WebServiceTests(CoreFixture core)
{
    /// <summary>
    /// The server's docs/notes.txt holds field notes, 11 characters, which matches the size its
    /// checksum reply gives.
    /// </summary>
    const string Notes = "docs/notes.txt", NotesMd5 = "333021f36e3fdaaad31bfa3590a70f6e";

    [Fact]
    public async Task RepliesBecomeResultsAndFailuresErrors()
    {
        var checksums = new CheckSumWebService(core.Url);
        var good = await checksums.QueryChecksum(new RestClient(), Notes, CoreFixture.Serial);
        Assert.Null(good.Error);
        Assert.Equal(("11", NotesMd5), (good.Result.checksum.size, good.Result.checksum.md5));

        var missing = await checksums.QueryChecksum(new RestClient(), "docs/none.txt", CoreFixture.Serial);
        Assert.Null(missing.Result);
        // A missing file becomes an Error whose name is a text key and whose message is the HTTP
        // status name.
        Assert.Equal(("Generic_Http_Exception_Title", "NotFound"), (missing.Error.Name, missing.Error.Message));

        // Parsing a plain text file as a package list yields an XML error result instead of an
        // exception.
        var notXml = await new PackageListDownloadWebService<Downloads>(core.Url).DownloadPackageXML(new RestClient(), CoreFixture.Serial, Notes);
        Assert.Null(notXml.Result);
        Assert.Equal("Generic_Xml_Exception_Title", notXml.Error.Name);
    }

    [Fact]
    public async Task ReplyFromAClockMoreThanADayOffIsNotRead()
    {
        async Task<WebServiceResult<Mdtp>> ReplyDated(double hoursAgo)
        {
            var reply = new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("<mdtp><checksum><size>1</size></checksum></mdtp>") };
            // Sets the reply's Date header the given number of hours in the past and hands the
            // reply straight to processResponse.
            reply.Headers.Date = DateTimeOffset.UtcNow.AddHours(-hoursAgo);
            return await new CheckSumWebService(core.Url).processResponse(new WebServiceResult<HttpResponseMessage> { Result = reply });
        }

        // At 25 hours the reply is past one day and is refused as a time mismatch. At 23 hours its
        // body is read.
        var skewed = await ReplyDated(25);
        Assert.Null(skewed.Result);
        Assert.Equal(("Communication_Error_Title", "Communication_Error_Time_Mismatch"), (skewed.Error.Name, skewed.Error.Message));
        Assert.Equal("1", (await ReplyDated(23)).Result.checksum.size);
    }

    [Fact]
    public async Task LocalCopyIsKeptOnlyWhenSizeAndMd5Match()
    {
        var service = new PackageListDownloadWebService<string>(core.Url);
        var local = Path.Combine(core.Downloads, "notes.txt");
        Directory.CreateDirectory(core.Downloads);
        // Every local copy is dated far back, so an unchanged write time shows the copy was kept
        // rather than downloaded again.
        var old = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Only identical text keeps its date. field NOTES has the same 11-character size but a
        // different MD5, and notes differs in size. In every case the file ends up holding the
        // server's text.
        foreach (var (content, kept) in new[] { ("field notes", true), ("field NOTES", false), ("notes", false) })
        {
            File.WriteAllText(local, content);
            File.SetLastWriteTimeUtc(local, old);
            var result = await service.DownloadInstallEntryFromServer(new RestClient(), Notes, CoreFixture.Serial, null);
            Assert.Equal(local, result.Result);
            Assert.Equal("field notes", File.ReadAllText(local));
            Assert.Equal(kept, File.GetLastWriteTimeUtc(local) == old);
        }
    }

    [Fact]
    public async Task DownloadOfAnotherLengthThanExpectedFails()
    {
        var target = Path.Combine(core.Root, "short.txt");
        // Asking for the 11-byte file while expecting 12 bytes makes the download report an error
        // with the message FileCorrupted.
        var result = await new RestClient().DownloadToFileAsync(core.Url, $"download.php?file={Notes}&serial_no={CoreFixture.Serial}&offset=0&size=11", target, 12, null);
        Assert.Equal(DownloadCompletionResult.DOWNLOAD_ERROR, result.Result);
        Assert.Equal("FileCorrupted", result.Error.Message);
    }
}

/*
 * Runs install actions against the fixture's server URL and device serial, then checks what ends
 * up under Android external storage. The Install helper wraps a single file with its action and
 * parameters in an InstallEntry for MultiTypeInstallAction. The tests cover keeping unzip output
 * inside its folder, duplicate handling for copy, and rejecting target paths that climb out of
 * storage.
 */
using MilaTro.Core.Models;
using MilaTro.Core.Models.Interfaces;
using File = System.IO.File;
using MilaTro.Core.Processors;

namespace MilaTro.Tests;

/// <summary>
/// MultiTypeInstallAction downloads an entry's files from the server stand-in and installs them on
/// the device's external storage.
/// </summary>
[Collection("core")]
public class InstallActionTests(CoreFixture core)
{
    /// <summary>
    /// All relative target folders in these tests resolve under this root.
    /// </summary>
    static readonly string Storage = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

    Task<bool> Install(string file, string action, string parameters) =>
        new MultiTypeInstallAction(MvvmCross.Mvx.IoCProvider.Resolve<IPackageManager>(), core.Url, CoreFixture.Serial)
            .PerformActions(new InstallEntry { Files = [new Core.Models.File { name = file, action = action, parameters = parameters }] }, false);

    [Fact]
    public async Task UnzipSkipsEntriesThatLeaveTheTargetFolder()
    {
        // The archive entry that would leave the maps folder is skipped, yet the install still
        // reports true.
        Assert.True(await Install("maps.zip", "unzip", "maps"));
        Assert.Equal("north/area.txt", File.ReadAllText(Path.Combine(Storage, "maps", "north", "area.txt")));
        Assert.False(File.Exists(Path.Combine(Storage, "outside.txt")));
    }

    [Fact]
    public async Task CopyRenamesADuplicateOnlyWhenAskedTo()
    {
        var folder = Path.Combine(Storage, "notes");
        // Copying twice with plain copy leaves a single file, because the second copy writes over
        // the first.
        for (var i = 0; i < 2; i++)
            Assert.True(await Install("docs/notes.txt", "copy", "path=notes"));
        Assert.Equal(["notes.txt"], Directory.GetFiles(folder).Select(Path.GetFileName));
        // Parameters are separated by '|'. With mode=keep, the existing file stays and the new
        // copy gets a "(1)" suffix.
        Assert.True(await Install("docs/notes.txt", "copywithrenameduplicate", "mode=keep|path=notes"));
        // Ordinal sorting makes the check independent of the order Directory.GetFiles returns.
        Assert.Equal(["notes(1).txt", "notes.txt"], Directory.GetFiles(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        // A path climbing out of storage makes the action return false.
        Assert.False(await Install("docs/notes.txt", "copy", "path=../outside"));
    }

    [Fact]
    public async Task CopyActionKeepsEachFileNameAndFailsWhenAnyFileIsSkipped()
    {
        Core.Models.File FileIn(string path, string name) => new() { name = name, action = "copy", parameters = "path=" + path };
        var copy = new CopyAction(core.Url, CoreFixture.Serial, false);
        // The first file is skipped for its escaping path, yet the other two are still copied and
        // the overall result is false. Only the last segment of each name is kept, so "docs/"
        // disappears.
        Assert.False(await copy.PerformActions(new InstallEntry { Files = [FileIn("../outside", "docs/notes.txt"), FileIn("copied", "docs/notes.txt"), FileIn("copied", "docs/feature_codes.txt")] }, false));
        Assert.Equal(["feature_codes.txt", "notes.txt"], Directory.GetFiles(Path.Combine(Storage, "copied")).Select(Path.GetFileName).Order(StringComparer.Ordinal));
    }
}

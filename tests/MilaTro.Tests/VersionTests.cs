/*
 * Tests VersionComparer on dotted version strings and on its branded check. It also tests
 * ApkInstaller's decision to offer an install entry, given the packages on a simulated device.
 */
using MilaTro.Core.Models;
using MilaTro.Core.Utils;

namespace MilaTro.Tests;

/// <summary>
/// Version comparison and the APK checker's install decision built on it.
/// </summary>
public class VersionTests
{
    /// <summary>
    /// Parts compare as numbers, so 1.10 is above 1.9 and 1.2.0 is above 1.2. As these cases show,
    /// 1.x equals 1.0 and an empty version is below 0.1.
    /// </summary>
    [Theory]
    [InlineData("1.9", "1.10", -1)]
    [InlineData("2.0", "1.99", 1)]
    [InlineData("1.2.0", "1.2", 1)]
    [InlineData("1.x", "1.0", 0)]
    [InlineData("", "0.1", -1)]
    public void PartsCompareAsNumbers(string installed, string offered, int expected) =>
        Assert.Equal(expected, VersionComparer.CheckIfNewerVersionIsAlreadyInstalled(installed, offered));

    [Fact]
    public void SameBrandedVersionCountsAsInstalledUnlessTheBrandSwitches()
    {
        Assert.True(VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled("1.8.4", "1.8.4", false));
        Assert.False(VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled("1.8.4", "1.8.4", true));
        Assert.False(VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled("1.8.3", "1.8.4", false));
    }

    [Theory]
    [InlineData("android", null, true, false)]
    [InlineData("android", "1.2.9", true, false)]
    [InlineData("android", "1.3.0", false, false)]
    [InlineData("android", "1.10.0", false, true)]
    [InlineData("android_version_code", "10299", true, false)]
    public void ApkIsOfferedWhenMissingOrOlder(string type, string installed, bool offered, bool newerOnDevice)
    {
        var packages = new CoreFixture.Packages();
        if (installed != null)
            packages["com.example.notes"] = (int.TryParse(installed, out var code) ? code : 0, installed);
        // The offered version is 1.3.0 as a name or 10300 as a code, looked up under the package
        // name.
        var entry = new InstallEntry { Version = type == "android" ? "1.3.0" : "10300", TargetVersionLocation = new TargetVersionLocation { type = type, Value = "com.example.notes" } };
        Assert.Equal(offered, new ApkInstaller(packages).IsNewInstallAvailable(entry, false, out var any, out var newer));
        // The out values tell whether any version is installed and whether it is newer than the
        // offer, as 1.10.0 is against 1.3.0.
        Assert.Equal((installed != null, newerOnDevice), (any, newer));
    }
}

/*
 * Declares an internal version checker for install entries and names a test assembly in
 * InternalsVisibleTo.
 */
using MilaTro.Core.Models;
#pragma warning disable CS0247 // Cannot use System.Runtime.CompilerServices.InternalsVisibleToAttribute because it has no effect since the containing assembly is not signed or it has an empty strong name
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TIM_Xamarin_Droid_Tests")]
#pragma warning restore CS0247 // Cannot use System.Runtime.CompilerServices.InternalsVisibleToAttribute because it has no effect since the containing assembly is not signed or it has an empty strong name

internal interface ILatestVersionChecker
{
    /// <summary>
    /// Reports whether an install is available, with out flags for a newer version and a forced
    /// install; the caller supplies network availability.
    /// </summary>
    bool IsNewInstallAvailable(InstallEntry installEntry, bool networkAvailable, out bool isNewer, out bool isForceInstall);

    void SetCurrentVersion(InstallEntry installEntry);
}

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Base of the version checkers that OptionDisplayerFactory hands out.
    /// </summary>
    public abstract class InstallCheckBase : ILatestVersionChecker
    {
        public abstract bool IsNewInstallAvailable(InstallEntry installEntry, bool logVersions, out bool anyExistingVersionInstalled, out bool aNewerVersionAlreadyInstalled);

        public abstract void SetCurrentVersion(InstallEntry installEntry);
    }
}

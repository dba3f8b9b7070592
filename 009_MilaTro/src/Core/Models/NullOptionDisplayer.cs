using System;
using Brimeto.Logging;
using MilaTro.Core.Models.Interfaces;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Used to display a option in the UI
    /// </summary>
    public class NullOptionDisplayer : InstallCheckBase
    {
        /// <summary>
        /// Display-only entry with no package behind it; its latest version alone decides whether
        /// it is shown as installable.
        /// </summary>
        public NullOptionDisplayer() : base()
        { }

        public bool IsNewInstallAvailable(InstallEntry install, bool logVersions, out bool anyExistingVersionInstalled, out bool aNewerVersionAlreadyInstalled)
        {
            Log.Instance(this).TraceFormat("{0}, ToInstall v{1}", install.Description, InstallEntryLatestVersion.t(install));

            var isUpdatedAvailable = true; // initialize the return value
            // System.Version throws on null or non-numeric text, and needs at least major.minor.
            Version currentVersion = new Version(InstallEntryLatestVersion.t(install));
            if (currentVersion.CompareTo(new Version(0, 0, 0, 0)) <= 0)
            {
                anyExistingVersionInstalled = true;
                isUpdatedAvailable = false;
            }
            else
            {
                anyExistingVersionInstalled = false;
            }
            aNewerVersionAlreadyInstalled = false;
            return isUpdatedAvailable;
        }

        public void SetCurrentVersion(InstallEntry installEntry)
        {
            installEntry.CurrentVersion = "0.0.0.0";
        }
    }
}

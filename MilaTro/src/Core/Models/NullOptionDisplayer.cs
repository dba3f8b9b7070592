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

        public override bool IsNewInstallAvailable(InstallEntry install, bool logVersions, out bool anyExistingVersionInstalled, out bool aNewerVersionAlreadyInstalled)
        {
            Log.Instance(this).TraceFormat("{0}, ToInstall v{1}", install.Description?.English, install.Version);

            var isUpdatedAvailable = true; // initialize the return value
            // System.Version throws on null or non-numeric text, and needs at least major.minor.
            System.Version currentVersion = new System.Version(install.Version);
            if (currentVersion.CompareTo(new System.Version(0, 0, 0, 0)) <= 0)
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

        public override void SetCurrentVersion(InstallEntry installEntry)
        {
            installEntry.CurrentVersion = "0.0.0.0";
        }
    }
}

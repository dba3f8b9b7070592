/*
 * Decides whether an Android package described by an InstallEntry needs installing, and launches
 * the system installer for an APK file. IsNewInstallAvailable asks the injected IPackageManager
 * whether the package named by TargetVersionLocation.Value exists. It then reads that package's
 * version code or version name and compares it with the entry's Version through
 * Utils.VersionComparer. InstallPackage starts an install intent from the given activity, awaits
 * it, and calls IsNewInstallAvailable again to judge the outcome. SetCurrentVersion writes the
 * installed version name, or a placeholder text, into the entry.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Java.IO;
using Brimeto.Logging;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Droid.Views;

namespace MilaTro.Core.Models
{
    public class ApkInstaller : InstallCheckBase
    {
        /// <summary>
        /// Supplies package existence and version lookups. The constructor sets it to a non-null
        /// value.
        /// </summary>
        public IPackageManager _packageDetails;

        public ApkInstaller(IPackageManager packageDetails)
            : base()
        {
            if (packageDetails == null)
            {
                throw new ArgumentNullException("the value of packageDetails is null");
            }
            _packageDetails = packageDetails;
        }

        public override bool IsNewInstallAvailable(InstallEntry install, bool logVersions, out bool anyExistingVersionInstalled, out bool aNewerVersionAlreadyInstalled)
        {
            // TargetVersionLocation.Value serves as the package name for every lookup in this
            // class.
            if (_packageDetails.DoesPackageExist(install.TargetVersionLocation.Value))    //package is already installed
            {
                anyExistingVersionInstalled = true;
                string currentVersion;
                var toInstallVersion = install.Version;
                // With type "android_version_code", the integer version code is turned into a
                // string and compared. Any other type compares the version name.
                if (install.TargetVersionLocation.type == "android_version_code")
                {
                    var currentCode = _packageDetails.GetPackageVersionCode(install.TargetVersionLocation.Value);
                    currentVersion = currentCode.ToString();
                }
                else
                {
                    currentVersion = _packageDetails.GetPackageVersionName(install.TargetVersionLocation.Value);
                }

                if (logVersions)
                {
                    Log.Instance(this).TraceFormat("{0}, Device v{1}, ToInstall v{2}", install.Description?.English, currentVersion, toInstallVersion);
                }

                // Example: device "1.2.0" against entry "1.3.0" gives a result below zero, so the
                // method returns true with the newer flag false.
                var comparison = Utils.VersionComparer.CheckIfNewerVersionIsAlreadyInstalled(currentVersion, toInstallVersion);
                if (comparison < 0) // currentVersion is less than toInstallVersion
                {
                    aNewerVersionAlreadyInstalled = false;
                    return true;
                }

                // Equal versions reach this line with zero, so no install is offered and the newer
                // flag stays false. Only a higher device version sets it.
                aNewerVersionAlreadyInstalled = comparison > 0; // AKA currentVersion is greater than toInstallVersion

                return false;
            }

            // When the package is absent, both out flags are false and an install is always
            // offered.
            anyExistingVersionInstalled = false;
            aNewerVersionAlreadyInstalled = false;
            if (logVersions)
            {
                Log.Instance(this).TraceFormat("{0}, Device Not installed, ToInstall v{1}", install.Description?.English, install.Version);
            }
            return true;        // New install is always available if the package is not already installed
        }

        public async Task<bool> InstallPackage(string apkPath, Activity activity, InstallEntry installEntry)
        {
            bool installSuccess;

            try
            {
                Intent promptInstall;
                // From API level 24, a plain file URI cannot be handed to another app. A content
                // URI from FileProvider is used instead, and its authority must match a provider
                // declared for this app.
                if ((int)Build.VERSION.SdkInt >= 24) // N - Android 7+
                {
                    Android.Net.Uri apkUri = FileProvider.GetUriForFile(activity.ApplicationContext, activity.ApplicationContext.PackageName + ".provider", new Java.IO.File(apkPath));
                    // GrantReadUriPermission lets the installer read the content URI that
                    // FileProvider created.
                    promptInstall = new Intent(Intent.ActionInstallPackage) // Tells package manager to install a given application package
                        .SetData(apkUri)
                        .AddFlags(ActivityFlags.ClearTop)
                        .AddFlags(ActivityFlags.GrantReadUriPermission);
                }
                else
                {
                    promptInstall = new Intent(Intent.ActionView)  // Tells Android to view (as in display) the file we are specifying,              
                        .SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(apkPath)), "application/vnd.android.package-archive") // Sets the data to be displayed and the type of file
                        .AddFlags(ActivityFlags.SingleTop);
                }

                // The activity must be a BaseView. Otherwise the cast throws and the catch below
                // reports failure. Success is then read from the device's package state after the
                // installer returns.
                var result = await ((BaseView)activity).StartActivityForResultAsync(promptInstall, System.Threading.CancellationToken.None);

                // For package-backed types, success means no install is still offered, that is,
                // the device version is now equal or higher. Other types count as success once the
                // installer activity returns.
                if ((installEntry.TargetVersionLocation.type == "android") || (installEntry.TargetVersionLocation.type == "android_version_code"))
                {   // Determine if still required to be installed...
                    bool b;
                    bool c;
                    installSuccess = !IsNewInstallAvailable(installEntry, false, out b, out c);
                }
                else
                    installSuccess = true;

            }
            catch
            {
                // Any exception, such as a failed FileProvider lookup or cast, becomes a false
                // result and is not passed on to the caller.
                installSuccess = false;
            }

            return installSuccess;
        }

        public override void SetCurrentVersion(InstallEntry installEntry)
        {
            // Rejects a missing entry or location before any package lookup.
            if (installEntry == null || installEntry.TargetVersionLocation == null)
            {
                throw new ArgumentNullException("The value of installEntry is null");
            }
            if (_packageDetails.DoesPackageExist(installEntry.TargetVersionLocation.Value))
            {
                installEntry.CurrentVersion = _packageDetails.GetPackageVersionName(installEntry.TargetVersionLocation.Value);
            }

            // If the package is absent and the entry had no CurrentVersion, or its version name is
            // empty, "Not Installed" is stored. A non-empty CurrentVersion set earlier is kept
            // when the package is absent.
            if (string.IsNullOrEmpty(installEntry.CurrentVersion))
            {
                installEntry.CurrentVersion = "Not Installed";
            }
        }
    }
}

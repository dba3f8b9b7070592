/*
 * Downloads each file listed in an install entry from a server, then installs it as an APK,
 * unpacks it as a zip archive, or copies it to a folder under external storage. PerformActions
 * puts the instance, the entry and the force flag into an InstallRunContext and runs its
 * InstallAsync on the thread pool. Files are handled in list order, and the first failure ends the
 * run with false. Status, progress, results and network errors are sent through delegate
 * properties that may be left null. A cancel flag on the instance is checked before the loop and
 * after each download.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Processors.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;

namespace MilaTro.Core.Processors
{
    public class MultiTypeInstallAction : IInstallActionable
    {
        public Action<string> UpdateActionStatus { get; set; }

        public Action<int> UpdateActionProgress { get; set; }

        public Action<string, bool> UpdateActionResult { get; set; }

        /// <summary>
        /// Each read returns a new delegate that sets the flag on this instance. The flag is only
        /// checked between steps, so a download already running finishes first. Nothing here sets
        /// the flag back to false, so every later run on this instance stops at its first check.
        /// </summary>
        public Action CancelInstalltion
        {
            get
            {
                return delegate
                {
                    this.cancelInstalltion = true;
                };
            }
        }

        public bool RequiresRequeryOfReceiverInfoAfterInstall
        {
            get
            {
                return false;
            }
        }

        public Action<Error> ShowNetworkErrorDialog { get; set; }

        /// <summary>
        /// The server URL and serial are stored without checks and are used for every download. The
        /// localiser is resolved from the MvvmCross container here, so that container must already
        /// be set up when the action is built.
        /// </summary>
        public MultiTypeInstallAction(IPackageManager packageDetails, string downloadServer, string serial)
        {
            if (packageDetails == null)
            {
                throw new ArgumentNullException("PackageDetails must be provided");
            }
            
            this.packageManager = packageDetails;
            this.serverUrl = downloadServer;
            this.serialNumber = serial;
            this.languageLocaliser = Mvx.IoCProvider.Resolve<ILanguageLocaliser>();
        }

        /// <summary>
        /// Because Task.Run is given a Func&lt;Task&lt;bool&gt;&gt;, the returned task is the inner
        /// install result. Exceptions such as the null-entry ArgumentNullException come back as a
        /// faulted task and are not thrown by this call.
        /// </summary>
        public Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
        {
            Task<bool> result;
            MultiTypeInstallAction.InstallRunContext context = new MultiTypeInstallAction.InstallRunContext();
            context.owner = this;
            context.installEntry = installEntry;
            context.forceInstall = forceInstallAction;
            result = Task.Run<bool>(new Func<Task<bool>>(context.InstallAsync));
            return result;
        }

        private bool cancelInstalltion;

        private IPackageManager packageManager;

        private string serverUrl;

        private string serialNumber;

        private ILanguageLocaliser languageLocaliser;

        /// <summary>
        /// Holds one run's inputs so that InstallAsync can reach the owner's private fields,
        /// callbacks and cancel flag.
        /// </summary>
        private sealed class InstallRunContext
        {
            public IInstallEntry installEntry;

            public MultiTypeInstallAction owner;

            public bool forceInstall;

            internal async Task<bool> InstallAsync()
            {
                if (this.installEntry == null)
                {
                    throw new ArgumentNullException("InstallEntry cannot be null");
                }
                InstallEntry entry = this.installEntry as InstallEntry;
                // Cancelling before anything is downloaded marks the entry interrupted. An entry
                // with no files gives false without reporting a result.
                if (this.owner.cancelInstalltion)
                {
                    this.installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                    return false;
                }
                if (entry.Files.Count < 1)
                {
                    return false;
                }
                // Every unzip and copy target is built relative to this path and must stay inside
                // it.
                string storageRoot = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                foreach (Models.File file in entry.Files)
                {
                    string fileName = Path.GetFileName(file.name);
                    if (this.owner.UpdateActionStatus != null)
                    {
                        this.owner.UpdateActionStatus(string.Format(this.owner.languageLocaliser.DownloadingFile, fileName));
                    }
                    PackageListDownloadWebService<string> webService = new PackageListDownloadWebService<string>(this.owner.serverUrl);
                    // The result string is used as a local file path: later steps open it, copy
                    // it, or pass it to the APK installer.
                    WebServiceResult<string> webServiceResult = await webService.DownloadInstallEntryFromServer(new RestClient(), file.name, this.owner.serialNumber, this.owner.UpdateActionProgress);
                    // A cancel that arrives during the download marks the entry interrupted and
                    // drops the downloaded file.
                    if (this.owner.cancelInstalltion)
                    {
                        this.installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                        return false;
                    }
                    if (webServiceResult == null || webServiceResult.Result == null || this.owner.cancelInstalltion)
                    {
                        // When the service returns an Error, only the network dialog is shown and
                        // UpdateActionResult is not called. A null result without an Error is
                        // reported as a download failure instead.
                        if (webServiceResult != null && webServiceResult.Error != null)
                        {
                            if (this.owner.ShowNetworkErrorDialog != null)
                            {
                                this.owner.ShowNetworkErrorDialog(webServiceResult.Error);
                            }
                            return false;
                        }
                        if (this.owner.UpdateActionResult != null)
                        {
                            this.owner.UpdateActionResult("File Download Failed", false);
                        }
                        return false;
                    }
                    string downloadedFile = webServiceResult.Result;
                    string action = file.action;
                    if (action == "apkload")
                    {
                        ApkInstaller apkInstaller = new ApkInstaller(this.owner.packageManager);
                        // Unless the install is forced, an installed version that is not older
                        // ends the whole run with true. Files later in the list are then not
                        // processed.
                        if (!this.forceInstall)
                        {
                            bool newerAvailable;
                            bool alreadyInstalled;
                            if (!apkInstaller.IsNewInstallAvailable(entry, false, out newerAvailable, out alreadyInstalled))
                            {
                                if (!this.owner.cancelInstalltion && this.owner.UpdateActionResult != null)
                                {
                                    this.owner.UpdateActionResult("Already newest version installed", true);
                                }
                                return true;
                            }
                        }
                        // The installer is handed the activity currently on top, taken from the
                        // MvvmCross container.
                        bool installed = await apkInstaller.InstallPackage(downloadedFile, Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity, entry);
                        if (!installed)
                        {
                            if (this.owner.UpdateActionResult != null)
                            {
                                this.owner.UpdateActionResult("APK Installation Failed", false);
                            }
                            return false;
                        }
                    }
                    else if (action == "unzip")
                    {
                        if (this.owner.UpdateActionStatus != null)
                        {
                            this.owner.UpdateActionStatus(string.Format(this.owner.languageLocaliser.InstallingFile, fileName));
                        }
                        // Path.Combine returns file.parameters unchanged if it is rooted, so the
                        // containment check below also covers absolute targets. For example, root
                        // /storage/emulated/0 with "../x" resolves to /storage/emulated/x/, which
                        // does not start with /storage/emulated/0/, so it is rejected.
                        string targetFolder = Path.Combine(storageRoot, file.parameters);
                        if (!IsInsideFolder(storageRoot, targetFolder))
                        {
                            if (this.owner.UpdateActionResult != null)
                            {
                                this.owner.UpdateActionResult("File installation failed", false);
                            }
                            return false;
                        }
                        ZipUnpacker unpacker = new ZipUnpacker(targetFolder);
                        using (Stream unzipStream = System.IO.File.Open(downloadedFile, FileMode.Open))
                        {
                            await unpacker.InstallPackage(unzipStream);
                        }
                    }
                    else if (action == "copy" || action == "copywithrenameduplicate")
                    {
                        if (this.owner.UpdateActionStatus != null)
                        {
                            this.owner.UpdateActionStatus(string.Format(this.owner.languageLocaliser.InstallingFile, fileName));
                        }
                        // Parameters are '|'-separated name=value pairs. "path=Music|mode=1" gives
                        // relativePath "Music", and only the last "path" entry is kept. With no
                        // path entry, the file goes straight into the storage root.
                        string[] parameters = file.parameters.Split(new char[]
                        {
                            '|'
                        });
                        int i = 0;
                        string relativePath = "";
                        while (i < parameters.Length)
                        {
                            string parameter = parameters[i];
                            int separator = parameter.IndexOf('=');
                            // The name is everything before the first '=' and the value is
                            // everything after it, so the value itself may contain '='.
                            string parameterName = parameter.Substring(0, separator);
                            string parameterValue = parameter.Substring(separator + 1);
                            if (parameterName == "path")
                            {
                                relativePath = parameterValue;
                            }
                            i++;
                        }
                        // The destination keeps only the file name of the server path. For
                        // example, "pkg/song.mp3" with path "Music" becomes <root>/Music/song.mp3.
                        string destinationPath = Path.Combine(Path.Combine(storageRoot, relativePath), Path.GetFileName(fileName));
                        if (!IsInsideFolder(storageRoot, destinationPath))
                        {
                            if (this.owner.UpdateActionResult != null)
                            {
                                this.owner.UpdateActionResult("File installation failed", false);
                            }
                            return false;
                        }
                        try
                        {
                            string directoryName = Path.GetDirectoryName(destinationPath);
                            if (!Directory.Exists(directoryName))
                            {
                                Directory.CreateDirectory(directoryName);
                            }
                            // Only one rename is tried: an existing song.mp3 leads to song(1).mp3.
                            // If song(1).mp3 already exists, it is overwritten by the copy below.
                            if (System.IO.File.Exists(destinationPath) && file.action == "copywithrenameduplicate")
                            {
                                destinationPath = Path.Combine(Path.GetDirectoryName(destinationPath), string.Concat(new string[]
                                {
                                    Path.GetFileNameWithoutExtension(destinationPath),
                                    "(1)",
                                    Path.GetExtension(destinationPath)
                                }));
                            }
                            // The overwrite flag is true, so a plain "copy" replaces any existing
                            // file at the destination.
                            System.IO.File.Copy(downloadedFile, destinationPath, true);
                        }
                        catch (Exception)
                        {
                            // Errors from creating the directory or copying the file are reported
                            // as an installation failure and are not rethrown.
                            if (this.owner.UpdateActionResult != null)
                            {
                                this.owner.UpdateActionResult("File installation failed", false);
                            }
                            return false;
                        }
                    }
                    else
                    {
                        // Any action value that is not recognised stops the run, even if earlier
                        // files were already installed.
                        if (this.owner.UpdateActionResult != null)
                        {
                            this.owner.UpdateActionResult("Invalid action", false);
                        }
                        return false;
                    }
                }
                // Success is reported only after every file has been downloaded and handled.
                if (this.owner.UpdateActionResult != null)
                {
                    this.owner.UpdateActionResult("Component installation successful", true);
                }
                return true;
            }

            /// <summary>
            /// Both paths are made absolute, then given exactly one trailing separator before the
            /// prefix test. This way "/data/abc" is not counted as inside "/data/ab", while the
            /// base folder itself still counts as inside. The comparison is ordinal, so it is
            /// case-sensitive.
            /// </summary>
            private static bool IsInsideFolder(string baseFolder, string path)
            {
                string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return fullPath.StartsWith(basePath, StringComparison.Ordinal);
            }
        }
    }
}

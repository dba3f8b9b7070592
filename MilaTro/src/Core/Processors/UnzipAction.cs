/*
 * Downloads every file of an install entry and unpacks each one with ZipUnpacker into a folder
 * under external storage named by that file's parameters. PerformActions runs inside Task.Run. It
 * first checks the entry's TargetVersionLocation value, then for each file downloads it, checks
 * that the target folder stays under the storage root, and hands an open stream of the download to
 * ZipUnpacker. A cancel request only sets a flag, which is checked before the loop and after each
 * download. Any failure returns false at once, and only a run that gets through every file reports
 * success through UpdateActionResult.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.OS;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Processors.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;

namespace MilaTro.Core.Processors
{
    public class UnzipAction : IInstallActionable
    {
        #region Fields
        private readonly string _downloadServer;
        private readonly string _serial;
        private readonly ILanguageLocaliser _languageLocaliser;
        private Action<string> _updateActionStatus = null;
        private Action<int> _updateActionProgress = null;
        private Action<string, bool> _updateActionResult = null;
        private Action<Error> _showNetworkErrorDialog;

        /// <summary>
        /// Only the CancelInstalltion action sets this, and nothing clears it, so later
        /// PerformActions calls on this instance stop with INSTALLATION_INTERRUPTED.
        /// </summary>
        private bool actionCancelled = false;
        #endregion
        #region properties
        public Action<string> UpdateActionStatus
        {
            get
            {
                return _updateActionStatus;
            }
            set
            {
                _updateActionStatus = value;
            }
        }

        public Action<int> UpdateActionProgress
        {
            get
            {
                return _updateActionProgress;
            }
            set
            {
                _updateActionProgress = value;
            }
        }

        public Action<string, bool> UpdateActionResult
        {
            get
            {
                return _updateActionResult;
            }
            set
            {
                _updateActionResult = value;
            }

        }
        /// <summary>
        /// Each get returns a new delegate that sets the shared flag. An unpack already running is
        /// not interrupted.
        /// </summary>
        public Action CancelInstalltion
        {
            get
            {
                return new Action(() => actionCancelled = true);
            }
        }
        public bool RequiresRequeryOfReceiverInfoAfterInstall => false;
        public Action<Error> ShowNetworkErrorDialog
        {
            get
            {
                return _showNetworkErrorDialog;
            }

            set
            {
                _showNetworkErrorDialog = value;
            }
        }
        #endregion
        #region Constructor

        public UnzipAction(string downloadServer, string serial)
        {
            _downloadServer = downloadServer;
            _serial = serial;
            // Resolved from the MvvmCross IoC container, so the ILanguageLocaliser registration
            // must exist before construction.
            _languageLocaliser = MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>();
        }
        #endregion
        #region UnpackFile
        public Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
        {
            return Task.Run(async () =>
            {
                bool status = false;

                var entry = installEntry as InstallEntry;
                var installedRefinedSoftwareVersion = entry.TargetVersionLocation;

                // A null location value gives a null length, which makes the comparison false, so only
                // an empty string throws here; a null location itself fails on access.
                if (installedRefinedSoftwareVersion.Value?.Length < 1)
                {
                    throw (new ArgumentNullException("APK Packagename not found"));
                }

                if (actionCancelled)
                {
                    installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                    return false;
                }

                // An entry with no files returns false without calling UpdateActionResult.
                if (entry.Files.Count < 1)
                {
                    return false;
                }
                var serverFile = entry.Files[0].name;
                var downloadFileName = Path.GetFileName(serverFile);
                var externalRootDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                var zipFilePath = Path.Combine(externalRootDirectory, entry.Files[0].parameters);

                foreach (var file in entry.Files)
                {
                    String serverFile1 = file.name;

                    var restClient = new RestClient();

                    var getOrganisationWebService = new PackageListDownloadWebService<string>(_downloadServer);

                    // Progress goes straight to the download, and Result is the path of the
                    // downloaded temporary archive.
                    var webServiceResult = await getOrganisationWebService.DownloadInstallEntryFromServer(restClient, serverFile1, _serial, _updateActionProgress);

                    // Any missing result ends the run with false and leaves later files
                    // unprocessed. A null Result also shows the network error dialog with the
                    // returned Error.
                    if (webServiceResult == null)
                    {
                        return false;
                    }

                    if (webServiceResult.Result == null)
                    {
                        _showNetworkErrorDialog?.Invoke(webServiceResult.Error);
                        return false;
                    }

                    var tmpFilePath = webServiceResult.Result;


                    var apkPackageName = installedRefinedSoftwareVersion.Value;
                    
                    // The whole parameters string is used as the folder relative to the root, not
                    // as key=value pairs. An empty string targets the root itself, which the check
                    // below accepts.
                    var directory = Path.Combine(externalRootDirectory, file.parameters);

                    // An out-of-root folder, such as "../x" or a rooted value that makes
                    // Path.Combine drop the root, aborts the whole run rather than skipping the
                    // file.
                    if (!IsWithinDirectory(externalRootDirectory, directory))
                    {
                        return false;
                    }

                    if (actionCancelled)
                    {
                        installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                        return false;
                    }

                    var unzip = new ZipUnpacker(directory);

                    // The using block closes the archive stream even if InstallPackage throws.
                    // Exceptions are not caught here, so they fault the returned task.
                    using (var fp = System.IO.File.Open(tmpFilePath, FileMode.Open))
                    {
                        await unzip.InstallPackage(fp);
                    }
                }

                // Reached only after every file has been unpacked, so a false return always comes
                // without this callback.
                _updateActionResult?.Invoke("Package installation successful",true);

                return true;
            }
            );
        }

        /// <summary>
        /// Both paths are normalised and end with one separator, so base "/sdcard" accepts
        /// "/sdcard/maps" and "/sdcard" itself but rejects "/sdcard2".
        /// </summary>
        private static bool IsWithinDirectory(string baseDirectory, string path)
        {
            var basePath = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        #endregion
    }
}

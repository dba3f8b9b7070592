/*
 * Downloads every file of an install entry from the download server and copies each one into a
 * folder under external storage that the file's "path" parameter names. PerformActions does the
 * work inside Task.Run. For each file it fetches a temporary copy through
 * PackageListDownloadWebService, builds the target path, checks that the path stays under the
 * storage root, then copies the file there. Callers set the progress, result and network-error
 * callbacks through the properties before the call. A failed download ends the run at once, while
 * a rejected path or a failed copy only marks the run as failed and moves on to the next file.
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
    public class CopyAction : IInstallActionable
    {
        #region Fields
        private readonly string _downloadServer;
        private readonly string _serial;
        private readonly bool _renameDuplicate;
        private readonly ILanguageLocaliser _languageLocaliser;
        private Action<string> _updateActionStatus = null;
        private Action<int> _updateActionProgress = null;
        private Action<string, bool> _updateActionResult = null;
        private Action<Error> _showNetworkErrorDialog;
        /// <summary>
        /// Only the CancelInstalltion action sets this, and nothing clears it, so once it is set
        /// every later PerformActions call on this instance stops with INSTALLATION_INTERRUPTED.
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
        /// Each get returns a new delegate, but they all set the same flag. A download already
        /// running is not stopped; the flag is only read before the loop and after each download.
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

        public CopyAction(string downloadServer, string serial, bool renameDuplicate)
        {
            _downloadServer = downloadServer;
            _serial = serial;
            _renameDuplicate = renameDuplicate;
            // Resolved from the MvvmCross IoC container, so an ILanguageLocaliser must be
            // registered before this action is constructed.
            _languageLocaliser = MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>();
        }
        #endregion
        #region UnpackFile
        /// <summary>
        /// Returns true only if every file was downloaded and copied. status starts true and can
        /// only be cleared, so one skipped or failed file makes the whole result false.
        /// </summary>
        public Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
        {
            return Task.Run(async () =>
            {
                bool status = true;
                var entry = installEntry as InstallEntry;
                if (actionCancelled)
                {
                    installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                    return false;
                }

                // An entry with no files returns false without calling UpdateActionResult.
                if (entry.Files.Count ==0)
                {
                    return false;
                }

                var fileName = entry.Files[0].name;
                var downloadFileName = Path.GetFileName(fileName);
                var externalRootDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

                foreach (var file in entry.Files)
                {
                    String serverFile = file.name;

                    var restClient = new RestClient();

                    var getOrganisationWebService = new PackageListDownloadWebService<string>(_downloadServer);

                    // The progress callback is handed straight to the download, and Result holds
                    // the path of the downloaded temporary file.
                    var webServiceResult = await getOrganisationWebService.DownloadInstallEntryFromServer(restClient, serverFile, _serial, _updateActionProgress);

                    // A null response ends the whole run with false: later files are not processed
                    // and UpdateActionResult is not called.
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

                    if (actionCancelled)
                    {
                        installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                        return false;
                    }


                    var parameters = file.parameters;


                    // Parameters are '|'-separated key=value pairs, and only the "path" key is
                    // used. Pieces without '=' are ignored.
                    var substrings = file.parameters.Split('|');
                    
                    string directory = "";

                    foreach (var substring in substrings)
                    {
                       // The value is everything after the first '=', so "path=a=b" gives "a=b".
                       // If several "path" pairs appear, the last one wins. With no "path" pair,
                       // directory stays empty and the file goes straight into the root.
                       var  equalsIndex = substring.IndexOf('=');
                        if (equalsIndex < 0)
                        {
                            continue;
                        }
                        var key = substring.Substring(0, equalsIndex);
                        var value = substring.Substring(equalsIndex + 1);

                        if (key == "path")
                        {
                            directory = value;
                        }

                    }

                    // Each file keeps its own name; the folder comes from the parameters, e.g. root
                    // "/sdcard", path "maps", file "a/b.bin" gives "/sdcard/maps/b.bin".
                    var fullFilePath = Path.Combine(Path.Combine(externalRootDirectory, directory), Path.GetFileName(serverFile));

                    // Path.Combine drops the root when directory is rooted, so path "/data" gives
                    // "/data/b.bin". That case, and any ".." that climbs out of the root, is
                    // rejected here: the file is skipped and the run is marked as failed.
                    if (!IsWithinDirectory(externalRootDirectory, fullFilePath))
                    {
                        status = false;
                        continue;
                    }

                    try
                    {
                        var dir = Path.GetDirectoryName(fullFilePath);

                        if (!Directory.Exists(dir))
                        {
                            var existenceOfDirectory = Directory.CreateDirectory(dir);
                        }

                        // With renaming on, an existing "b.bin" makes the target "b(1).bin". With
                        // renaming off, the original name is kept and replaced.
                        if (System.IO.File.Exists(fullFilePath) && _renameDuplicate)
                        {
                            fullFilePath = Path.Combine(Path.GetDirectoryName(fullFilePath), Path.GetFileNameWithoutExtension(fullFilePath) + "(1)" + Path.GetExtension(fullFilePath));
                        }
                        // The overwrite flag is true, so whatever target path was chosen above is
                        // replaced if it already exists.
                        System.IO.File.Copy(tmpFilePath, fullFilePath, true);
                    }
                    catch (Exception ex)
                    {
                        // A failure creating the folder or copying marks the run as failed but
                        // still lets later files be tried.
                        status = false;
                    }
                }
                // Any file skipped or not copied makes the whole step fail.
                if (status)
                {
                    _updateActionResult?.Invoke("File installation successful", true);
                }
                else
                {
                    _updateActionResult?.Invoke("File installation failed", false);
                }

                return status;
            }
            );
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath and given exactly one trailing separator. For
        /// example, base "/sdcard" becomes "/sdcard/", so "/sdcard2/x" fails while
        /// "/sdcard/maps/b.bin" passes. A path equal to the base also passes.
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

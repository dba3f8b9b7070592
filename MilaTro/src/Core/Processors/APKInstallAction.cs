using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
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
    /// <summary>
    /// Action to download and install APK packages
    /// </summary>
    public class APKInstallAction : IInstallActionable
    {
        private IPackageManager _packageManager;

        private string _downloadServer;
        private string _serial;
        private ILanguageLocaliser _localiser;

        private Action<string> _actionStatusUpdateCallback;
        private Action<int> _actionProgressUpdateCallback;
        private Action<string, bool> _actionResultCallback;
        private Action<Error> _showNetworkErrorDialogCallback;

        private bool _actionCancelled = false;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="packageDetails">Package information</param>
        /// <param name="downloadServer">Server to grab install packages from</param>
        /// <param name="serial">Serial number of the device</param>
        public APKInstallAction(IPackageManager packageDetails, string downloadServer, string serial)
        {
            if (packageDetails == null)
                throw new ArgumentNullException("PackageDetails must be provided");

            _packageManager = packageDetails;
            _downloadServer = downloadServer;
            _serial = serial;
            _localiser = Mvx.IoCProvider.Resolve<ILanguageLocaliser>();
        }

        /// <summary>
        /// Reference to set the UpdateStatus in to which the calling class can populate with its own delegate
        /// </summary>
        public Action<string> UpdateActionStatus
        {
            get
            {
                return _actionStatusUpdateCallback;
            }
            set
            {
                _actionStatusUpdateCallback = value;
            }
        }

        /// <summary>
        /// Reference to set the UpdateProgress in to which the calling class can populate with its own delegate
        /// </summary>
        public Action<int> UpdateActionProgress
        {
            get
            {
                return _actionProgressUpdateCallback;
            }
            set
            {
                _actionProgressUpdateCallback = value;
            }
        }

        /// <summary>
        /// Reference to set the ActionResult in to which the calling class can populate with its own delegate
        /// </summary>
        public Action<string, bool> UpdateActionResult
        {
            get
            {
                return _actionResultCallback;
            }
            set
            {
                _actionResultCallback = value;
            }
        }

        /// <summary>
        /// Cancel action to allow interruptions
        /// </summary>
        public Action CancelInstalltion => () =>
        {
            _actionCancelled = true;
        };

        /// <summary>
        /// No requery of the receiver info is needed after an APK install
        /// </summary>
        public bool RequiresRequeryOfReceiverInfoAfterInstall => false;

        /// <summary>
        /// Reference to set the ShowNetworkError in to which the calling class can populate with its own delegate
        /// </summary>
        public Action<Error> ShowNetworkErrorDialog
        {
            get
            {
                return _showNetworkErrorDialogCallback;
            }
            set
            {
                _showNetworkErrorDialogCallback = value;
            }
        }

        /// <summary>
        /// Perform the actual actions
        /// </summary>
        /// <param name="installEntry">Entry information to perform the action on</param>
        /// <param name="forceInstallAction">Force the install action</param>
        public Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
        {
            //create a task and run it in the background
            return Task.Run(async () =>
            {
                //Create a success flag
                bool actionSuccess = false;

                if (installEntry == null)
                    throw new ArgumentNullException("InstallEntry cannot be null");

                //Create a local InstallEntry to overcome reference properties 
                InstallEntry installEntryLocal = installEntry as InstallEntry;

                //first internal sanity check
                string apkPkgName = installEntryLocal.TargetVersionLocation.Value;

                if (string.IsNullOrEmpty(apkPkgName) || apkPkgName.Length < 1)
                    throw new ArgumentNullException("APK Packagename not found");

                //Check if we have to cancel the installation
                if (_actionCancelled)
                {
                    installEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
                    return false;
                }

                //now retrieve the downloadable elements and act on them
                Models.File apkFile = installEntryLocal.Files[0];
                string apkName = Path.GetFileName(apkFile.name);

                _actionStatusUpdateCallback?.Invoke(string.Format(_localiser.DownloadingFile, apkName));
                PackageListDownloadWebService<string> downloadWebService = new PackageListDownloadWebService<string>(_downloadServer);
                WebServiceResult<string> webServiceResult = await downloadWebService.DownloadInstallEntryFromServer(new RestClient(), apkFile.name, _serial, new Action<int>((progress) =>
                    {
                        _actionProgressUpdateCallback?.Invoke(progress);
                    }));

                if (webServiceResult != null && webServiceResult.Result != null && !_actionCancelled)
                {
                    //APK Expand
                    string tempAPKLocation = webServiceResult.Result;

                    //Install the apk
                    ApkInstaller apkInstaller = new ApkInstaller(_packageManager);

                    if (forceInstallAction || apkInstaller.IsNewInstallAvailable(installEntryLocal, false, out _, out _))
                    {
                        if (!_actionCancelled)
                        {
                            if (await apkInstaller.InstallPackage(tempAPKLocation, Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()?.Activity, installEntryLocal))
                            {
                                _actionResultCallback?.Invoke("APK Installation successfull", true);
                                actionSuccess = true;
                            }
                            else
                            {
                                _actionResultCallback?.Invoke("APK Installation Failed", false);
                                actionSuccess = false;
                            }
                        }
                    }
                    else
                    {
                        //nothing to do here
                        if (!_actionCancelled)
                        {
                            _actionResultCallback?.Invoke("Already newest version installed", true);
                            actionSuccess = true;
                        }

                    }
                }
                else
                {
                    if (webServiceResult != null)
                    {
                        //Check if we have an error we can show
                        if (webServiceResult.Error != null)
                        {
                            _showNetworkErrorDialogCallback?.Invoke(webServiceResult.Error);
                            actionSuccess = false;
                        }
                    }

                    _actionResultCallback?.Invoke("APK Download Failed", false);
                    actionSuccess = false;
                }

                return actionSuccess;
            });


        }
    }
}

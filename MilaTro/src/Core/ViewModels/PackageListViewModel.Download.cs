/*
 * Handles the download side of the package list: it rebuilds the install tree once a package
 * source is found, runs a download-and-install action with a progress dialog fed by that action's
 * events, and fetches a shared license file into place. DrmaPackageFound zeroes the static
 * InstallEntry totals and flags before awaiting OnActivityCreated, so each rebuild starts from a
 * clean state. DownloadPackageList and InstallNewVersionFromServer each open their own progress
 * dialog through the navigation service. The license method reports its outcome through an
 * InstallLicenseFileResult instead of throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Brimeto.Logging;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Processors;
using MilaTro.Core.WebServices;
using MilaTro.Droid.Utils;
namespace MilaTro.Core.ViewModels
{
    public partial class PackageListViewModel : MvxViewModel
    {
        /// <summary>
        /// InstallEntry keeps its counters and flags statically, so they are reset here before the
        /// tree is rebuilt, and the subscription-part list is emptied so entries from an earlier
        /// package do not remain.
        /// </summary>
        internal async void DrmaPackageFound()
        {
            this.UpdateTreeViewConsructionSate?.Invoke();
            // The expansion preference is copied into the per-rebuild flag each time a package is
            // found.
            this.shouldTreeBeExpanded = this.expandTreeNodesByDefault;
            PackagesTreeViewDataSource.Clear();
            InstallEntry.TotalOutOfDate = 0;
            InstallEntry.IsDowngradeDetected = false;
            InstallEntry.TotalSelected = 0;
            InstallEntry.PackageContainsEnableSubscriptionParts = false;
            InstallEntry.PackageContainsEnableSubscriptionBasePart = false;
            InstallEntry.EnableSubscriptionsParts.Clear();
            InstallEntry.IsUninstallOldApplicationVersionRequired = false;
            InstallEntry.TotalCompulsory = 0;
            InstallEntry.ForceRestartAfterSubscriptionPartsAdded = false;
            // The flag covers only the awaited rebuild and is cleared once OnActivityCreated
            // returns, whether or not it returns an error.
            this.isTreeConstructionInprogress = true;
            this.progressDialog.UpdateProgressDialog(string.Format(this.languageLocaliser.SelectingVersion, (object[])Array.Empty<object>()));
            Error error = await this.OnActivityCreated();
            this.isTreeConstructionInprogress = false;
            // A returned error is shown in an alert dialog; the progress dialog is hidden
            // afterwards either way.
            if (error != null)
            {
                TIMAlertDialogFragmentViewModel messageDialog = new TIMAlertDialogFragmentViewModel();
                // The alert is navigated to first, and its title and text are set after that
                // navigation await completes.
                await this.navigationService.Navigate<AlertDialogTypes, bool>((IMvxViewModel<AlertDialogTypes, bool>)messageDialog, AlertDialogTypes.DEFAULT_DIALOG);
                if (error != null)
                    messageDialog.SetMessage(error.Name, error.Message);
                else
                    messageDialog.SetMessage(this.languageLocaliser.Attention, this.languageLocaliser.InstallUpdates);
                messageDialog = (TIMAlertDialogFragmentViewModel)null;
            }
            this.progressDialog.HideProgressDialog();
        }
        /// <summary>
        /// Shows a server-information message, then asks the organisation web service at the given
        /// url for proxy details, passing the installed version.
        /// </summary>
        private async Task<WebServiceResult<DRP>> DownloadDRPandParseAvailablePackage(
          string url)
        {
            this.progressDialog.UpdateProgressDialog(string.Format(this.languageLocaliser.GettingServerInformation, (object[])Array.Empty<object>()));
            WebServiceResult<DRP> result = await new GetOrganisationWebService(url).GetProxyServerDetails(new RestClient(), this.installedVersion);
            return result;
        }
        /// <summary>
        /// Without a network connection this returns at once, with no dialog or message shown.
        /// </summary>
        public async void DownloadPackageList(
          string url)
        {
            if (!this.platformSupport.IsNetworkAvailable)
                return;
            InstallOperation operation = new InstallOperation();
            operation.owner = this;
            // Each call creates its own progress dialog owned by the operation, and the event
            // handlers below update that dialog.
            operation.progressDialog = new TIMProgressDialogFragmentViewModel();
            MvxBundle parameterValues = new MvxBundle();
            // A determinate bar is requested because percentages arrive through
            // UpdateActionProgress.
            parameterValues.Write("isIndeterminate", false);
            parameterValues.Write("isDownload", false);
            await this.navigationService.Navigate<MvxBundle, bool>((IMvxViewModel<MvxBundle, bool>)operation.progressDialog, parameterValues);
            MultiTypeInstallAction multiTypeInstallAction = new MultiTypeInstallAction(this.packageManager, url, this.platformSupport.SerialNumber);
            operation.message = string.Format("Downloading new version....", Array.Empty<object>());
            operation.progress = 0;
            // The handlers are attached before PerformActions starts, so every progress, status,
            // result and network-error event raised during the run reaches the dialog.
            multiTypeInstallAction.UpdateActionProgress += new Action<int>(operation.SetProgress);
            multiTypeInstallAction.UpdateActionStatus += new Action<string>(operation.SetMessage);
            multiTypeInstallAction.UpdateActionResult += new Action<string, bool>(operation.ShowProgressMessage);
            multiTypeInstallAction.ShowNetworkErrorDialog += new Action<Error>(this.ShowErrorDialogAsync);
            await multiTypeInstallAction.PerformActions(this.selectedInstallEntry, true);
        }

        /// <summary>
        /// Every path that does not copy a file sets LicenseFileInstalled to false, so callers can
        /// rely on that field alone.
        /// </summary>
        public async Task<InstallLicenseFileResult> InstallNewVersionFromServer()
        {
            InstallLicenseFileResult ret = new InstallLicenseFileResult();
                TIMProgressDialogFragmentViewModel progressDialog = (TIMProgressDialogFragmentViewModel)null;
            // With no network the dialog is skipped, but the download below is still attempted.
            if (this.platformSupport.IsNetworkAvailable)
            {
                progressDialog = new TIMProgressDialogFragmentViewModel();
                MvxBundle parameterValues = new MvxBundle();
                parameterValues.Write("isIndeterminate", true);
                await this.navigationService.Navigate<MvxBundle, bool>((IMvxViewModel<MvxBundle, bool>)progressDialog, parameterValues);
                progressDialog.UpdateProgressDialog(this.languageLocaliser.GettingLicenseFile);
            }
            // The returned string is treated as the local path of the downloaded license file.
            WebServiceResult<string> webServiceResult = await new PackageListDownloadWebService<bool>(LicenseFolders.GetUriV3(this.languageLocaliser)).DownloadInstallEntryFromServer(new RestClient(), "license.xml", this.installedVersion, null);
            if (webServiceResult != null && webServiceResult.Result != null)
            {
                string result = webServiceResult.Result;
                string outputDir = null;
                // The shared destination path is resolved first; if it cannot be resolved, nothing
                // is copied.
                if (LicenseUtils.GetDestinationPathForSharedLicenseFile("license.xml", out outputDir))
                {
                    if (System.IO.File.Exists(result))
                    {
                        try
                        {
                            if (new DirectoryInfo(outputDir).Exists)
                                Directory.Delete(outputDir);
                            // An empty download counts as an unlicensed result rather than a file
                            // to install: a 0-byte file gives LicenseFileInstalled false and
                            // IsUnlicensedLicense true.
                            if (new FileInfo(result).Length == 0L)
                            {
                                ret.LicenseFileInstalled = false;
                                ret.IsUnlicensedLicense = true;
                            }
                            else
                            {
                                // The last license time is stored in UTC, and only after the copy
                                // succeeds.
                                System.IO.File.Copy(result, outputDir);
                                ret.LicenseFileInstalled = true;
                                this.platformSupport.LastLicenseTime = DateTime.UtcNow;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the stack trace is logged, and the result reports that no
                            // license was installed.
                            Log.Instance<PackageListViewModel>(this).Error((object)ex.StackTrace);
                            ret.LicenseFileInstalled = false;
                        }
                    }
                    else
                        ret.LicenseFileInstalled = false;
                }
                else
                    ret.LicenseFileInstalled = false;
            }
            else
                ret.LicenseFileInstalled = false;
            // The dialog exists only when the network was available at the start.
            if (progressDialog != null)
                progressDialog.HideProgressDialog();
            return ret;
        }
    }
}

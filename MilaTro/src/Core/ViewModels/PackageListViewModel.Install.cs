/*
 * Runs the package install flow for this view model. A full install counts the pending entries,
 * opens a determinate download dialog, wires a GenericInstallEntryProcessor's events to a
 * DialogContext and to this view model, and then starts the processor. A single entry either
 * expands its children, shows a license key toast, or downloads its first file. Also here: an
 * install-date server request behind an optional indeterminate dialog, an error alert, and the
 * finish step. InstallEntryDownload updates and dismisses this.progressDialog, which
 * OnLoadComplete assigns.
 */
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.WebServices;
using RentaDex;
using MilaTro.Core.Processors;
using MilaTro.Core.Models.Interfaces;
using Android.Content;

namespace MilaTro.Core.ViewModels
{
    public partial class PackageListViewModel : MvxViewModel
    {
        /// <summary>
        /// Starts installing the selected packages while showing the install progress dialog.
        /// </summary>
        public async void ReloadMyTree()
        {
            // The context receives the processor's status, progress and result events. Its total
            // is the sum of the three counts, so 2 compulsory, 1 out of date and 3 selected give
            // 6.
            var context = new DialogContext();
            context.owner = this;
            context.itemName = "Please wait...";
            context.current = 0;
            context.total = InstallEntry.TotalCompulsory + InstallEntry.TotalOutOfDate + InstallEntry.TotalSelected;

            // With nothing to install, OnLoadError(true) notifies the reloaded list on the UI
            // thread and sets the button to FINISH. No dialog or processor is created.
            if (context.total <= 0)
            {
                this.OnLoadError(true);
                return;
            }

            // In the background the method returns silently, so no dialog is shown and the button
            // state is left unchanged.
            if (!this.platformSupport.isApplicationInTheForeground)
            {
                return;
            }

            this.installProgressDialog = new TIMProgressDialogFragmentViewModel();

            var bundle = new MvxBundle();
            // This dialog tracks item progress as a download, unlike the indeterminate dialogs
            // used below.
            bundle.Write("isIndeterminate", false);
            bundle.Write("isDownload", true);

            var navigationResult = await this.navigationService.Navigate<MvxBundle, bool>(this.installProgressDialog, bundle);
            var processor = new GenericInstallEntryProcessor(this.divisionRootUrl, this.installedVersion, this.availablePackages, this.currentLicense);

            // Status, progress and result go to the context, while the index and network errors go
            // to this view model. All handlers are attached before ExecuteTree runs.
            processor.UpdateStatus += context.ReportItemProgress;
            processor.UpdateProgress += context.ReportProgress;
            processor.UpdateResult += context.FinishReload;
            processor.UpdateCurrentInstallationIndex += this.SetPendingIndex;
            processor.ShowNetworkErrorDialog += this.HandleError;

            // Other code can stop the running installation through invalidateAction. The dialog's
            // cancel button raises RaiseRefreshRequested instead.
            this.invalidateAction = processor.CancelInstallation;
            this.installProgressDialog.SetCancellableAction(this.RaiseRefreshRequested);

            processor.ExecuteTree();
        }

        /// <summary>
        /// Initiates the sequence of downloading <see cref="InstallEntry"/> to devices.
        /// </summary>
        /// <param name="NonAppElement">The item representing an <see cref="InstallEntry"/> element.</param>
        public async void InstallEntryDownload(InstallEntryItemViewModel NonAppElement)
        {
            // An entry with children is treated as a branch: the item list is rebuilt and
            // PackageListReloaded is raised with the current expansion flag, with no download.
            // Null Children makes the comparison false.
            if (NonAppElement.InstallEntry.Children?.Count() > 0)
            {
                this.CreateEntryItems(NonAppElement.InstallEntry);
                PackageListReloaded?.Invoke(this.shouldTreeBeExpanded);
                return;
            }

            // Only the concrete InstallEntry type continues. Any other IInstallEntry
            // implementation ends the method here.
            var nonAppElementMutable = NonAppElement.InstallEntry as InstallEntry;

            if (nonAppElementMutable == null)
            {
                return;
            }

            // License entries are never downloaded. Instead, the key mapped from the location
            // value appears in a long toast.
            if (nonAppElementMutable.TargetVersionLocation.type.Equals("receiver_license"))
            {
                var message = string.Format("Option key - {0}", new ReceiverOptionToKeyMapper(this.currentLicense).GetKeyForReceiver(nonAppElementMutable.TargetVersionLocation.Value, true));
                Android.Widget.Toast.MakeText(this.currentActivity.Activity, message, Android.Widget.ToastLength.Long).Show();
                return;
            }

            // A null or empty Files list stops here. Otherwise only Files[0] is downloaded.
            if ((nonAppElementMutable.Files?.Count ?? 0) <= 0)
            {
                return;
            }

            var fileName = nonAppElementMutable.Files[0].name;

            // The shared progressDialog shows the localized text with the file name and is
            // dismissed once the awaited download returns.
            this.progressDialog.UpdateProgressDialog(string.Format(this.languageLocaliser.DownloadingFile, fileName));
            var newInstallEntry = await new PackageListDownloadWebService<bool>(this.divisionRootUrl).DownloadInstallEntryFromServer(new RestClient(), nonAppElementMutable.Files[0].name, this.installedVersion, null);
            this.progressDialog.DismissProgressDialog();
        }

        /// <summary>
        /// Gets an updated <see cref="SkylineInstallDate"/> value from a request to the server.
        /// </summary>
        private async Task<WebServiceResult<SetInstallDateResult>> RequestToUpdateSkylineInstallDate()
        {
            // The dialog stays null in the background, which is why it is dismissed with the
            // null-conditional call.
            TIMProgressDialogFragmentViewModel progressDialogFragmentViewModel = null;

            if (this.platformSupport.isApplicationInTheForeground)
            {
                progressDialogFragmentViewModel = new TIMProgressDialogFragmentViewModel();

                var bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);

                await this.navigationService.Navigate<MvxBundle, bool>(progressDialogFragmentViewModel, bundle);

                // The message is set only after navigation to the dialog has been awaited.
                progressDialogFragmentViewModel.UpdateProgressDialog(this.languageLocaliser.GettingServerInformation);
            }

            var webService = new SetInstallDateWebService();
            // The result is returned to the caller whether or not the request succeeded, after any
            // dialog has been dismissed.
            var result = await webService.SetInstallDateAsync(new RestClient(), this.installedVersion, this.availableVersion, this.deviceId);

            progressDialogFragmentViewModel?.DismissProgressDialog();

            return result;
        }

        /// <summary>
        /// Displays an Alert Dialog when there is a problem installing <see cref="IInstallEntry"/>s to a receiver.
        /// </summary>
        /// <param name="receiverError">The <see cref="Error"/> to show.</param>
        private async void HandleError(Error receiverError)
        {
            // The alert is opened first, then filled with the error's Name as title and its
            // Message as body.
            var viewModel = new TIMAlertDialogFragmentViewModel();
            await this.navigationService.Navigate<AlertDialogTypes, bool>(viewModel, AlertDialogTypes.DEFAULT_DIALOG);
            viewModel.SetMessage(receiverError.Name, receiverError.Message);
        }

        /// <summary>
        /// Shows an indeterminate progress dialog.
        /// </summary>
        private async void OnLoadComplete()
        {
            // The dialog is stored in the shared field so that InstallEntryDownload can update and
            // dismiss it later.
            this.progressDialog = new TIMProgressDialogFragmentViewModel();

            var bundle = new MvxBundle();
            bundle.Write("isIndeterminate", true);

            await this.navigationService.Navigate<MvxBundle, bool>(this.progressDialog, bundle);
        }

        /// <summary>
        /// Finishes the installation, either by notifying the reloaded package list on the UI thread
        /// or by showing a dialog to the user and expanding the tree.
        /// </summary>
        /// <param name="shouldStartInstalling">True to notify the reloaded package list on the UI thread, false to show the dialog.</param>
        private async void OnLoadError(bool shouldStartInstalling) 
        {
            // When true, NotifyPackageListReloaded runs through the activity's RunOnUiThread.
            if (shouldStartInstalling)
            {
                this.currentActivity.Activity.RunOnUiThread(this.NotifyPackageListReloaded);
            }
            else
            {
                var viewModel = new TIMAlertDialogFragmentViewModel();
                await this.navigationService.Navigate<AlertDialogTypes, bool>(viewModel, 
                    AlertDialogTypes.DEFAULT_DIALOG);
                viewModel.SetMessage(this.languageLocaliser.Warning, this.languageLocaliser.UpdateOfYourDeviceFailed);

                // The failure path forces the tree to expand before raising PackageListReloaded.
                this.shouldTreeBeExpanded = true;
                PackageListReloaded?.Invoke(this.shouldTreeBeExpanded);
            }

            // Both branches end by setting the button state to FINISH.
            this.PackageInstallationButtonState = PackageInstallationButtonState.FINISH;
        }
    }
}

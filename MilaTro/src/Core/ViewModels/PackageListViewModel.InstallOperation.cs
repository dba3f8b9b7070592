/*
 * Drives the package install and reload flow's UI side: back navigation, dialog teardown, error
 * alerts and the entitlement activation step that comes before pre-install messages. Activation
 * takes a lock, sends the web request behind an optional indeterminate progress dialog, releases
 * the lock, then picks one of three outcomes. The nested classes hold progress state that
 * background work updates, and pass it to the UI thread through UIInvoker. Their helper objects
 * copy the message at call time, so a later update cannot change text already sent to the dialog.
 * ReloadContext holds the tests that decide which target hardware entries apply to this device.
 */
using MilaTro.Core.DeviceManagement.Interfaces;
using MilaTro.Core.DeviceManagement;
using System;
using System.Timers;
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using Android.Widget;

namespace MilaTro.Core.ViewModels
{
    public partial class PackageListViewModel : MvxViewModel
    {
        private void OnPackageButtonClicked()
        {
            PackageListButtonClick();
        }

        private void HandleBackNavigation()
        {
            // A fresh RentaDexReceiverOperation is created here only to call CancelOperation on it
            // before leaving the screen.
            IDeviceOperation<object, object> deviceOperation = new RentaDexReceiverOperation<object, object>();
            deviceOperation.CancelOperation();
            // Resets expansion and the button to their defaults, so a later visit starts in the
            // initial state.
            shouldTreeBeExpanded = expandTreeNodesByDefault;
            PackageInstallationButtonState = PackageInstallationButtonState.INSTALL;
            currentActivity.Activity.OnBackPressed();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The dialog field may still be null if no progress dialog was ever created.
            if (progressDialog != null)
            {
                progressDialog.DismissProgressDialog();
            }

            base.ViewDestroy(viewFinishing);
        }

        private async void ShowErrorDialogAsync(Error error)
        {
            TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
            await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
            // Unlike the activation error path, this message is set after the Navigate await
            // returns, on the same dialog instance.
            alertDialog.SetMessage(error.Name, error.Message);
        }

        private void OnInstallEntrySelected(InstallEntryItemViewModel installEntry)
        {
            InstallEntryDownload(installEntry);
        }

        private async Task<WebServiceResult<ActivateEntitlementsResult>> SendActivateEntitlementsRequestAsync()
        {
            // Stays null when offline, so the request is still sent with no dialog and the dismiss
            // check below skips it.
            TIMProgressDialogFragmentViewModel activationProgressDialog = null;
            if (platformSupport.IsNetworkAvailable)
            {
                activationProgressDialog = new TIMProgressDialogFragmentViewModel();
                MvxBundle mvxBundle = new MvxBundle();
                // An indeterminate dialog shows activity without a percentage, since the request
                // reports no progress.
                mvxBundle.Write("isIndeterminate", true);
                await navigationService.Navigate<MvxBundle, bool>(activationProgressDialog, mvxBundle);
                activationProgressDialog.UpdateProgressDialog(languageLocaliser.ActivatingLicensesAndWarranties);
            }
            ActivateEntitlementsWebService activateEntitlementsWebService = new ActivateEntitlementsWebService();
            WebServiceResult<ActivateEntitlementsResult> activateEntitlementsResult = await activateEntitlementsWebService.ActivateEntitlementsAsync(new RestClient(), installedVersion, availableVersion, deviceId);
            if (activationProgressDialog != null)
            {
                activationProgressDialog.DismissProgressDialog();
            }
            return activateEntitlementsResult;
        }

        private async void ActivateEntitlementsAndShowPreInstallMessages()
        {
            // If the claim fails, the method returns without any message.
            if (!EntitlementsMutexClass.ClaimActivationLock())
            {
                return;
            }

            WebServiceResult<ActivateEntitlementsResult> activationResult = await SendActivateEntitlementsRequestAsync();
            // The lock is released as soon as the request finishes, before any result dialog is
            // shown.
            EntitlementsMutexClass.ReleaseEntitlementsMutex();
            // Three outcomes: a service-level Error is shown with its own name, a successful
            // Result moves on to the pre-install messages, and an unsuccessful Result shows its
            // Message under a fixed "Error" title.
            if (activationResult.Error != null)
            {
                TIMAlertDialogFragmentViewModel errorDialog = new TIMAlertDialogFragmentViewModel();
                errorDialog.SetMessage(activationResult.Error.Name, activationResult.Error.Message);
                await navigationService.Navigate<AlertDialogTypes, bool>(errorDialog, AlertDialogTypes.DEFAULT_DIALOG);
            }
            else if (activationResult.Result.Success)
            {
                DisplayPreInstallMessages(true);
            }
            else
            {
                TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                alertDialog.SetMessage("Error", activationResult.Result.Message);
                await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
            }
        }

        private void NotifyPackageListReloaded()
        {
            Toast.MakeText(currentActivity.Activity, languageLocaliser.YourDeviceIsUpToDate, ToastLength.Long).Show();
            // The handler is invoked only when something has subscribed, and it receives the
            // current expansion flag.
            if (PackageListReloaded != null)
            {
                PackageListReloaded(shouldTreeBeExpanded);
            }
        }

        /// <summary>
        /// Holds one install's progress value, message and dialog, so worker code can update them
        /// and have the dialog redrawn on the UI thread.
        /// </summary>
        private sealed class InstallOperation
        {
            public int progress;

            public TIMProgressDialogFragmentViewModel progressDialog;

            public string message;

            public PackageListViewModel owner;

            /// <summary>
            /// Created on first use and then reused, so repeated progress updates do not allocate a
            /// new delegate each time.
            /// </summary>
            public System.Action updateProgressAction;

            public System.Action refreshMessageAction;

            public InstallOperation()
            {
            }

            internal void SetProgress(int value)
            {
                progress = value;
                // The field is written before dispatch and RefreshProgress reads it when it runs,
                // so the dialog shows whatever value is current at that moment.
                UIInvoker.InvokeUI(owner.currentActivity, updateProgressAction ?? (updateProgressAction = RefreshProgress));
            }

            internal void RefreshProgress()
            {
                progressDialog.UpdateProgressDialog(message, progress);
            }

            internal void SetMessage(string value)
            {
                message = value;
                UIInvoker.InvokeUI(owner.currentActivity, refreshMessageAction ?? (refreshMessageAction = RefreshMessage));
            }

            internal void RefreshMessage()
            {
                // Sends message and progress together, so changing one field redraws the dialog
                // with both.
                progressDialog.UpdateProgressDialog(message, progress);
            }

            internal void ShowProgressMessage(string message, bool succeeded)
            {
                // The final text is copied into the dismisser, so later SetMessage calls cannot
                // replace it before the UI callback runs.
                ProgressDismisser dismisser = new ProgressDismisser();
                dismisser.owner = this;
                dismisser.message = message;
                UIInvoker.InvokeUI(owner.currentActivity, new System.Action(dismisser.DismissProgress));
            }
        }

        private sealed class ProgressDismisser
        {
            public string message;

            public InstallOperation owner;

            public ProgressDismisser()
            {
            }

            internal void DismissProgress()
            {
                // The final message is shown first, then the dialog is dismissed.
                owner.progressDialog.UpdateProgressDialog(message);
                owner.progressDialog.DismissProgressDialog();
            }
        }

        private sealed class InstallEntryMatcher
        {
            public string entryId;

            public InstallEntryMatcher()
            {
            }

            internal bool MatchesEntry(IInstallEntry entry)
            {
                // string.Equals(string) is ordinal and case-sensitive, unlike ReloadContext's
                // comparisons.
                return entry.UID.Equals(entryId);
            }
        }

        private sealed class ReloadContext
        {
            public PackageListViewModel owner;

            public bool isOverrideEnabled;

            public Predicate<TargetHardware> matchPredicate;

            public System.Func<TargetHardware, bool> matchFunc;

            public ReloadContext()
            {
            }

            /// <summary>
            /// A target passes if it equals deviceId, or is "Android" when the hardware is not
            /// BYOD-only, or "AndroidBYOD" when it is, or "GenericAndroidOverride" when the
            /// override is on, all ignoring case; for example, "android" on BYOD-only hardware with
            /// the override off falls through every branch and returns false.
            /// </summary>
            internal bool IsVisibleTarget(TargetHardware target)
            {
                if (!target.value.Equals(owner.deviceId, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (owner.hardwareIsForProductAndroidByodSubscriptionsOnly || !target.value.Equals("Android", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!owner.hardwareIsForProductAndroidByodSubscriptionsOnly || !target.value.Equals("AndroidBYOD", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return isOverrideEnabled && target.value.Equals("GenericAndroidOverride", StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// The same test as IsVisibleTarget but without the override clause, so
            /// "GenericAndroidOverride" never passes here.
            /// </summary>
            internal bool IsByodTarget(TargetHardware target)
            {
                if (!target.value.Equals(owner.deviceId, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (owner.hardwareIsForProductAndroidByodSubscriptionsOnly || !target.value.Equals("Android", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return owner.hardwareIsForProductAndroidByodSubscriptionsOnly && target.value.Equals("AndroidBYOD", StringComparison.InvariantCultureIgnoreCase);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Tracks a multi-item reload: total items, the current step count and the current item's
        /// name, which are written into the owner's install progress dialog.
        /// </summary>
        private sealed class DialogContext
        {
            public PackageListViewModel owner;

            public int total;

            public int current;

            public string itemName;

            public System.Action progressAction;

            public DialogContext()
            {
            }

            internal void ReportItemProgress(string value)
            {
                ProgressMessageUpdater updater = new ProgressMessageUpdater();
                updater.owner = this;
                // For item "Downloading" with pendingIndex 2 and total 5, this produces
                // "Downloading.... (2/5)".
                updater.message = string.Format("{0}.... ({1}/{2})", value, owner.pendingIndex, total);
                UIInvoker.InvokeUI(owner.currentActivity, new System.Action(updater.UpdateMessage));
                // The name is stored after dispatch so that later ReportProgress calls can rebuild
                // the same label.
                itemName = value;
            }

            internal void ReportProgress(int value)
            {
                CountProgressUpdater updater = new CountProgressUpdater();
                updater.owner = this;
                updater.current = value;
                // Reuses the name saved by ReportItemProgress, so a count update keeps the current
                // item's label.
                updater.message = string.Format("{0}.... ({1}/{2})", itemName, owner.pendingIndex, total);
                UIInvoker.InvokeUI(owner.currentActivity, new System.Action(updater.UpdateCount));
                current = updater.current;
            }

            internal void FinishReload(string message, bool succeeded)
            {
                // The hide delegate is cached like InstallOperation's. OnLoadError then runs on
                // the calling thread, not inside the UI callback.
                UIInvoker.InvokeUI(owner.currentActivity, progressAction ?? (progressAction = HideProgressDialog));
                owner.OnLoadError(succeeded);
            }

            internal void HideProgressDialog()
            {
                // Hides the dialog, then dismisses it.
                owner.installProgressDialog.HideProgressDialog();
                owner.installProgressDialog.DismissProgressDialog();
            }
        }

        private sealed class ProgressMessageUpdater
        {
            public string message;

            public DialogContext owner;

            public ProgressMessageUpdater()
            {
            }

            internal void UpdateMessage()
            {
                // Reads the context's current count when it runs, not when it was created, so it
                // shows the latest count recorded.
                owner.owner.installProgressDialog.UpdateProgressDialog(message, owner.current);
            }
        }

        private sealed class CountProgressUpdater
        {
            public string message;

            public int current;

            public DialogContext owner;

            public CountProgressUpdater()
            {
            }

            internal void UpdateCount()
            {
                // Uses its own copied count, which matches the value ReportProgress stored in the
                // context.
                owner.owner.installProgressDialog.UpdateProgressDialog(message, current);
            }
        }
    }
}

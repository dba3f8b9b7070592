/*
 * Wraps the entitlement and optional-licence web calls in a progress dialog, and runs the
 * pre-install checks for the package list view model. The two async helpers show an indeterminate
 * dialog only when the platform reports a network. They make the web request either way and
 * dismiss the dialog afterwards. ConfirmInstall uses instanceCount as a step cursor from 5 down to
 * 1: each step either passes by decrementing and falling into the next, or shows a warning and
 * stops. Calling it again with showDialogs false resumes past that step, and reaching zero hands
 * over to ApplyEntitlementsThenInstall.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.WebServices;
using MilaTro.Droid.Utils;

namespace MilaTro.Core.ViewModels
{
    public partial class PackageListViewModel : MvxViewModel
    {
        #region Unactivated Entitlements

        /// <summary>
        /// Only the dialog depends on the network check; the request is sent even when no network
        /// is reported, and the service result is returned as it comes.
        /// </summary>
        private async Task<WebServiceResult<UnactivatedEntitlements>> GetUnactivatedEntitlementsAsync()
        {
            TIMProgressDialogFragmentViewModel progressViewModel;
            // Offline, the reference stays null so that the dismissal after the request is
            // skipped.
            if (platformSupport.IsNetworkAvailable)
            {
                progressViewModel = new TIMProgressDialogFragmentViewModel();

                var bundle = new MvxBundle();
                // The call reports no progress of its own, so the dialog is asked to run without a
                // percentage.
                bundle.Write("isIndeterminate", true);

                var hasReach =
                    await navigationService.Navigate<MvxBundle, bool>(progressViewModel, bundle);

                // The message is set on the same instance that was passed to navigation, so the
                // text goes to the dialog that was shown.
                progressViewModel.UpdateProgressDialog(
                    languageLocaliser.GettingServerInformation);
            }
            else
            {
                progressViewModel = null;
            }

            var webService = new UnactivatedEntitlementsWebService();

            // A new RestClient is made per call; the versions and device id come from the view
            // model's shared state.
            var result =
                await webService.GetUnactivatedEntitlementsAsync(new RestClient(), installedVersion,
                    availableVersion, deviceId);

            if (progressViewModel != null)
            {
                progressViewModel.DismissProgressDialog();
            }

            return result;
        }

        #endregion

        #region Add Optional License

        /// <summary>
        /// Same dialog pattern as the entitlement call, for the optional licence code aol, but this
        /// one unwraps the service result and returns only its inner Result.
        /// </summary>
        private async Task<AddOptionalLicenseResult> AddOptionalLicenseAsync(string aol)
        {
            TIMProgressDialogFragmentViewModel progressViewModel;
            if (platformSupport.IsNetworkAvailable)
            {
                progressViewModel = new TIMProgressDialogFragmentViewModel();

                var bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);

                var hasReach =
                    await navigationService.Navigate<MvxBundle, bool>(progressViewModel, bundle);

                progressViewModel.UpdateProgressDialog(
                    languageLocaliser.GettingServerInformation);
            }
            else
            {
                progressViewModel = null;
            }

            var webService = new AddOptionalLicenseWebService();

            var result =
                await webService.AddOptionalLicenseAsync(new RestClient(), installedVersion, aol);

            if (progressViewModel != null)
            {
                progressViewModel.DismissProgressDialog();
            }

            return result.Result;
        }

        #endregion

        #region Confirm Install

        /// <summary>
        /// Each call runs the checks in descending order of instanceCount, so any run of passing
        /// checks chains within one call without a dialog. Being async void, callers cannot await
        /// it.
        /// </summary>
        private async void ConfirmInstall(bool showDialogs)
        {
            // A fresh start clears the session flag, rewinds to step 5 and refreshes the selection
            // data that the later checks read.
            if (showDialogs)
            {
                isSessionStarted = false;
                instanceCount = 5;

                // Copying the delegate to a local before the null-conditional call means a handler
                // removed in between cannot cause a null reference.
                var installStarting = GetSelectedItems;
                installStarting?.Invoke();

                CollectSubscriptionParts(availablePackages);
                MarkSelectedLanguageNodes(availablePackages);
            }
            else if (isSessionStarted)
            {
                // Resuming after the demo-licence warning skips every remaining check and
                // installs.
                instanceCount = 0;
            }
            else
            {
                // Resuming after any other warning moves past the step whose dialog was shown; for
                // example 3 becomes 2, so the firmware check is not repeated.
                instanceCount--;
            }

            #region Check Language Pack

            if (instanceCount == 5)
            {
                // Passes when the language check is turned off or the package already holds a
                // selected language node.
                if (!doLanguagePackCheck || InstallEntry.PackageContainsSelectedLanguageNodes)
                {
                    instanceCount--;
                }
                else
                {
                    var progressViewModel =
                        new TIMAlertDialogFragmentViewModel();

                    progressViewModel.SetMessage(
                        languageLocaliser.Warning,
                        string.Format(languageLocaliser.NoLanguageSelectedWarning));

                    // The counter stays at 5 here, so no later step matches and nothing installs
                    // in this call.
                    await
                        navigationService.Navigate<AlertDialogTypes,
                            bool>(
                            progressViewModel,
                            AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG_WITH_CANCEL);
                }
            }

            #endregion

            #region Check Pre-Install Demo Licences

            if (instanceCount == 4)
            {
                // Step 4 warns only when organisationUrl is set, it has a product record in
                // currentLicense, and there are subscription parts to enable.
                if (string.IsNullOrEmpty(organisationUrl))
                {
                    instanceCount--;
                }
                else if (LicenseUtils.FindProductRecordForPart(currentLicense, organisationUrl) == null)
                {
                    instanceCount--;
                }
                else if (InstallEntry.EnableSubscriptionsParts.Count <= 0)
                {
                    instanceCount--;
                }
                else
                {
                    var found = false;

                    foreach (var enableSubscriptionsPart in InstallEntry.EnableSubscriptionsParts)
                    {
                        // The code is the text before the first colon, trimmed; for example " ABC
                        // :x" gives "ABC", and a part with no colon uses the whole string.
                        var aolCode = enableSubscriptionsPart.Split(':')[0].Trim();

                        var productLicense =
                            LicenseUtils.FindProductRecordForPart(currentLicense, aolCode);

                        // found ends true if at least one part's code has no product record in the
                        // current licence; the loop does not stop early.
                        if (productLicense != null)
                            continue;

                        found = true;
                    }

                    if (!found)
                    {
                        instanceCount--;
                    }
                    else
                    {
                        // Sets the session flag, so the next call with showDialogs false sets the
                        // counter to 0 and goes straight to install.
                        isSessionStarted = true;

                        var progressViewModel =
                            new TIMAlertDialogFragmentViewModel();

                        progressViewModel.SetMessage(
                            languageLocaliser.Warning,
                            string.Format(
                                languageLocaliser.DeleteDemonstrationLicensesToEnableSubscriptions,
                                productName));

                        await
                            navigationService.Navigate<AlertDialogTypes,
                                bool>(
                                progressViewModel,
                                AlertDialogTypes.PREINSTALL_DELETE_DEMO_WITH_CANCEL);
                    }
                }
            }

            #endregion

            #region Check Firmware Version

            if (instanceCount == 3)
            {
                if (!platformSupport.HasBuiltInMB2Receiver)
                {
                    instanceCount--;
                }
                else
                {
                    var firmwareVersion = platformSupport.ReadFirmwareVersionFromSharedPreference("MB2");

                    // Passes if either version string is missing or the comparison returns zero or
                    // more; the warning needs both versions present and a negative result.
                    if (string.IsNullOrEmpty(minimumFirmwareVersionRequiredForProduct)
                        || string.IsNullOrEmpty(firmwareVersion)
                        || VersionComparer.CheckIfNewerVersionIsAlreadyInstalled(firmwareVersion, minimumFirmwareVersionRequiredForProduct) >= 0)
                    {
                        instanceCount--;
                    }
                    else
                    {
                        var progressViewModel =
                            new TIMAlertDialogFragmentViewModel();

                        progressViewModel.SetMessage(
                            languageLocaliser.Warning,
                            string.Format(
                                languageLocaliser.AMinimumReceiverFirmwareVersionNeedsToBeInstalled,
                                minimumFirmwareVersionRequiredForProduct, productName));

                        await
                            navigationService.Navigate<AlertDialogTypes,
                                bool>(progressViewModel,
                                AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG_WITH_CANCEL);
                    }
                }
            }

            #endregion

            #region Check Upgrade

            if (instanceCount == 2)
            {
                // The upgrade reminder applies only while the package list is visible and at least
                // one compulsory, out-of-date or selected item exists; for example 0+0+0 passes
                // silently.
                if (!isPackageListVisible)
                {
                    instanceCount--;
                }
                else if (InstallEntry.TotalCompulsory + InstallEntry.TotalOutOfDate +
                         InstallEntry.TotalSelected <= 0)
                {
                    instanceCount--;
                }
                else
                {
                    var progressViewModel =
                        new TIMAlertDialogFragmentViewModel();

                    progressViewModel.SetMessage(
                        languageLocaliser.Warning,
                        string.Format(languageLocaliser.PressOpenAfterInstallingApplicationToCompleteLicensing,
                            productName));

                    // Unlike steps 5, 4 and 3, this dialog type has no cancel variant.
                    await
                        navigationService.Navigate<AlertDialogTypes,
                            bool>(progressViewModel,
                            AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG);
                }
            }

            #endregion

            #region Check From GnssTargeting

            if (instanceCount == 1)
            {
                // Uses the same install total as step 2, but applies only once an organisation has
                // been loaded.
                if (!isOrganisationLoaded)
                {
                    instanceCount--;
                }
                else if (InstallEntry.TotalCompulsory + InstallEntry.TotalOutOfDate +
                         InstallEntry.TotalSelected <= 0)
                {
                    instanceCount--;
                }
                else
                {
                    var progressViewModel =
                        new TIMAlertDialogFragmentViewModel();

                    progressViewModel.SetMessage(
                        languageLocaliser.Warning,
                        languageLocaliser.YouAreAboutToInstallAnAndroidPackage);

                    await
                        navigationService.Navigate<AlertDialogTypes,
                            bool>(progressViewModel,
                            AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG);
                }
            }

            #endregion

            // Zero is reached either by passing every step (in this call or across resumed calls)
            // or through the session shortcut. A counter left at 1 to 5 after a dialog means no
            // install yet.
            if (instanceCount <= 0)
            {
                ApplyEntitlementsThenInstall(true);
            }
        }

        #endregion
    }
}

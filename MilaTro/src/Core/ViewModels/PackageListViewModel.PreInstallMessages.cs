/*
 * Two steps of the package list screen: loading the device's package list and showing the notices
 * that come before an install. OnActivityCreated runs a fixed chain of awaited web calls, stopping
 * at the first result that carries an error. Each later call depends on an earlier one: the
 * selected version is recorded, then organisation details supply the base URL for the package
 * download. Once the download succeeds, static license and option state is set up, entries are
 * loaded, and dialogs for downgrade, manual uninstall or self-update follow.
 * DisplayPreInstallMessages holds the entitlements mutex only while fetching unactivated
 * entitlements, then picks one dialog from the result.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using Brimeto.Logging;
using System.Net.Http;
using MilaTro.Core.Models.Enums;
using MvvmCross;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.Messages;

namespace MilaTro.Core.ViewModels
{
    /// <summary>
    /// The view model for the package list.
    /// </summary>
    public partial class PackageListViewModel : MvxViewModel
    {
        /// <summary>
        /// Loads the package list for the device and checks whether a newer application version is available.
        /// </summary>
        /// <returns>Error encountered while loading the package list, if one exists.</returns>
        public async Task<Error> OnActivityCreated()
        {
            // Handed to CaptureFirstError by ref after each call, and returned on every exit path;
            // it stays null when nothing failed.
            Error localError = null;
            // The version selection call goes to divisionRootUrl2, while the package download
            // further down goes to divisionRootUrl, which is only set from the organisation
            // details.
            VersionSelectionWebService versionSelectionWebService = new VersionSelectionWebService(divisionRootUrl2);
            Models.WebServiceResult<VersionSelection> setSelectedVersionResult =
                await versionSelectionWebService.SetSelectedVersionAsync(new RestClient(), installedVersion, installPath);
            CaptureFirstError(setSelectedVersionResult.Error, ref localError);
            if (setSelectedVersionResult.Error != null)
            {
                return localError;
            }

            Models.WebServiceResult<DRP> organisationDetailsResult = await this.GetOrganisationDetails(divisionRootUrl2);
            CaptureFirstError(organisationDetailsResult.Error, ref localError);
            if (organisationDetailsResult.Error != null)
            {
                return localError;
            }
            // A missing organisation ends the load before anything is downloaded; localError is
            // still null here, so the caller gets no error.
            if (organisationDetailsResult.Result.Organisation == null)
            {
                return localError;
            }

            // The organisation value becomes the base URL for the package list download below, so
            // it has to be assigned before that web service is built.
            divisionRootUrl = organisationDetailsResult.Result.Organisation;

            # region Download Packages
            progressDialog.UpdateProgressDialog(
                    string.Format(languageLocaliser.DownloadingFile)
                );

            // The service is built with divisionRootUrl and fetches the "xml/downloads.xml" path
            // for the installed version.
            PackageListDownloadWebService<Downloads> packageListDownloadWebService =
                new PackageListDownloadWebService<Downloads>(divisionRootUrl);

            Models.WebServiceResult<Downloads> downloadResult =
                await packageListDownloadWebService.DownloadPackageXML(new RestClient(), installedVersion, "xml/downloads.xml");

            CaptureFirstError(downloadResult.Error, ref localError);

            if (downloadResult.Error != null)
            {
                return localError;
            }

            // The license is captured before AddAdditionalTabsMessage is published, so any
            // subscriber that reads back through this view model sees it.
            currentLicense = StaticProductStateVars.CurrentDeviceLicense;
            messenger.Publish<AddAdditionalTabsMessage>(new AddAdditionalTabsMessage(this));

            // These static fields are shared by every user of OptionDisplayerFactory and are
            // overwritten on each load; the key mapper is only replaced when a license exists, so
            // without one the previous mapper stays.
            OptionDisplayerFactory.license = StaticProductStateVars.CurrentDeviceLicense;
            OptionDisplayerFactory.contextPath = deviceId;
            if (StaticProductStateVars.CurrentDeviceLicense != null)
            {
                OptionDisplayerFactory.keyMapper = new ReceiverOptionToKeyMapper(StaticProductStateVars.CurrentDeviceLicense);
                // Checking the installation status of keys is awaited, and it runs only for
                // receiver devices.
                if (deviceType == DeviceType.DEVICE_TYPE_RECEIVER)
                {
                    progressDialog.UpdateProgressDialog(
                        string.Format(languageLocaliser.CheckingOptions));
                    await OptionDisplayerFactory.keyMapper.CheckForInstallationStatusOfKeys();
                }
            }

            // Install states are updated before the entries are loaded from the same Installs
            // list.
            this.UpdateInstallStates(downloadResult.Result.Installs);
            this.LoadEntries(downloadResult.Result.Installs);

            if (downloadResult.Result.Package != null)
            {
                platformSupport.CurrentPackageVersionString = downloadResult.Result.Package.PackageVerstionString();
            }

            // The button is reset to INSTALL after every successful download; the checks below may
            // then move it to FINISH.
            if (this.PackageInstallationButtonState != PackageInstallationButtonState.INSTALL)
            {
                this.PackageInstallationButtonState = PackageInstallationButtonState.INSTALL;
            }

            #endregion Download Packages

            // These static flags on InstallEntry are read after the entries are processed, and the
            // two checks are independent: when both are set, two dialogs are shown one after the
            // other, each awaited, and the button ends at FINISH.
            if (InstallEntry.IsDowngradeDetected)
            {
                if (this.PackageInstallationButtonState != PackageInstallationButtonState.FINISH)
                {
                    this.PackageInstallationButtonState = PackageInstallationButtonState.FINISH;
                }

                TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                alertDialog.SetMessage(
                    Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Attention,
                    string.Format(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().ANewerVersionIsAlreadyInstalled, productName));

                await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
            }

            if (InstallEntry.IsUninstallOldApplicationVersionRequired)
            {
                if (this.PackageInstallationButtonState != PackageInstallationButtonState.FINISH)
                {
                    this.PackageInstallationButtonState = PackageInstallationButtonState.FINISH;
                }

                TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                alertDialog.SetMessage(
                    Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Attention,
                    string.Format(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().AnOldVersionIsInstalledAndMustBeManuallyUninstalled, productName));

                await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
            }

            if (downloadResult.Result == null)
            {
                return localError;
            }

            // BestBrandedSelfUpdate is called again at each use instead of being stored, so all
            // three calls must return the same entry for the check and the selection to match.
            if (downloadResult.Result.BestBrandedSelfUpdate() == null)
            {
                return localError;
            }

            // The self-update check is skipped completely when self-update is disabled for the
            // device.
            if (!platformSupport.IMSelfUpdateDisabledForDevice)
            {
                // The version name installed under platformSupport.PackageName is compared with
                // the candidate's Version, and the brand-switch setting is passed along; the
                // dialog only opens when the comparer reports that this branded version is not
                // already installed.
                if (!VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled(
                    packageManager.GetPackageVersionName(platformSupport.PackageName),
                    downloadResult.Result.BestBrandedSelfUpdate().Version,
                    platformSupport.ShouldSwitchIMBrand))
                {
                    // Set up Dialog
                    this.selectedInstallEntry = downloadResult.Result.BestBrandedSelfUpdate();
                    // The self-update entry is stored in selectedInstallEntry before the dialog is
                    // opened, so the selection is already made while the dialog is shown.
                    TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();

                    bool okButtonClick = await navigationService.Navigate<AlertDialogTypes, bool>(
                        alertDialog,
                        AlertDialogTypes.PACKAGE_VERSION_OF_TIM_AVAILABLE_DIALOG);

                    alertDialog.SetMessage(languageLocaliser.ApplicationName,
                        languageLocaliser.IMNeedsUpdating);
                }
            }

            return localError;
        }

        /// <summary>
        /// Checks for unactivated entitlements and displays the matching dialog.
        /// </summary>
        public async void DisplayPreInstallMessages()
        {
            // If the mutex cannot be claimed, nothing is fetched or shown and only an error is
            // logged.
            if (EntitlementsMutexClass.ClaimEntitlementsMutex())
            {
                Models.WebServiceResult<UnactivatedEntitlements> result = await this.GetUnactivatedEntitlementsAsync();
                // The activation that may follow claims its own lock.
                EntitlementsMutexClass.ReleaseEntitlementsMutex();
                // The network check comes after the fetch: with no network, no dialog is shown,
                // even when the result carries an error.
                if (platformSupport.IsNetworkAvailable)
                {
                    // A web service error is shown using its own Name and Message as the dialog
                    // title and text.
                    if (result.Error != null)
                    {
                        TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                        alertDialog.SetMessage(
                            result.Error.Name,
                            result.Error.Message);
                        await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
                    }
                    else
                    {
                        // If current entitlements exist but the list is empty, the overload
                        // taking a bool runs.
                        // If there are no current entitlements, the server's message is shown as
                        // an error.
                        if (result.Result.Success)
                        {
                            // A non-empty list leads to the activation dialog, with a warning that
                            // warranties are about to be activated.
                            if (result.Result.Entitlemenets.Count > 0)
                            {
                                TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                                alertDialog.SetMessage(
                                    Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Attention,
                                    Mvx.IoCProvider.Resolve<ILanguageLocaliser>().AboutToActivateWarrantiesWarning);
                                await navigationService.Navigate<AlertDialogTypes, bool>(
                                    alertDialog,
                                    AlertDialogTypes.ACTIVATE_ENTITLEMENTS_DIALOG);
                            }
                            else
                            {
                                this.DisplayPreInstallMessages(true);
                            }
                        }
                        else
                        {
                            TIMAlertDialogFragmentViewModel alertDialog = new TIMAlertDialogFragmentViewModel();
                            alertDialog.SetMessage(
                                Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Error,
                                result.Result.Message);
                            await navigationService.Navigate<AlertDialogTypes, bool>(alertDialog, AlertDialogTypes.DEFAULT_DIALOG);
                        }
                    }
                }
            }
            else
            {
                Log.Instance<PackageListViewModel>(this).Error("Unable to claim EntitlementsMutex");
            }
        }
    }
}

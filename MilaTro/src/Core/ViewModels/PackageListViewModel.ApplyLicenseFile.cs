/*
 * Decides whether a device goes straight to an update or first has its licensing brought up to
 * date, and ends with a device update or an alert dialog. When deviceType is zero, each enabled
 * subscription part missing from currentLicense is added, and its outcome is logged. Then the
 * license file is applied. The classification of that result chooses between a lock and
 * admin-rights check, a direct update, or an alert. The method relies on fields shared across the
 * partial class, such as deviceType, currentLicense, platformSupport, installedVersion and
 * navigationService.
 */
using System;
using System.Threading;
using MvvmCross;
using MvvmCross.ViewModels;
using Brimeto.Installation;
using Brimeto.Logging;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Droid.Utils;
using RentaDex;

namespace MilaTro.Core.ViewModels
{
    /// <summary>
    /// This is the Package Lisit View model class
    /// </summary>
    public partial class PackageListViewModel : MvxViewModel
    {
        /// <summary>
        /// This method is to apply the optional licenses, then install the license file.
        /// </summary>
        public async void ApplyLicenseFile(bool isFirstInstall)
        {
            // A non-zero deviceType skips every licensing step. isFirstInstall picks which of the
            // two update calls runs, and the method ends there.
            if (deviceType != 0)
            {
                if (isFirstInstall)
                {
                    UpdateDevice();
                }
                else
                {
                    UpdateDeviceOnRelease();
                }
                return;
            }

            if (InstallEntry.EnableSubscriptionsParts.Count > 0)
            {
                    foreach (string part in InstallEntry.EnableSubscriptionsParts)
                        {
                            // Only the text before the first colon is used to look up an existing
                            // license. For "X:Y" the lookup key is "X", while the full part is
                            // passed when adding. A part with no colon is looked up whole.
                            string partAndOption = part.Split(':')[0].Trim();
                            ProductLicense productLicense = LicenseIntrospector.GetProductLicense(currentLicense, partAndOption);

                            // A part already present in currentLicense is not added again.
                            if (productLicense != null)
                            {
                                continue;
                            }

                            AddOptionalLicenseResult addOptionalLicenseResult = await AddOptionalLicenseAsync(part);
                            if (addOptionalLicenseResult != null)
                            {
                                // Warning and failure outcomes are both logged at Info level with
                                // their result code. A success is not logged, and the loop
                                // continues in every case.
                                if (Classifications.IsWarning(AddOptionalLicenseResultHelper.GetResultList(addOptionalLicenseResult)))
                                {
                                    Log.Instance<PackageListViewModel>(this).Info(AddOptionalLicenseResultHelper.GetResultCode(addOptionalLicenseResult));
                                }
                                else if (Classifications.IsFailure(AddOptionalLicenseResultHelper.GetResultList(addOptionalLicenseResult)))
                                {
                                    Log.Instance<PackageListViewModel>(this).Info(AddOptionalLicenseResultHelper.GetResultCode(addOptionalLicenseResult));
                                }
                            }
                            else
                            {
                                // A null result only logs an error, and the remaining parts are
                                // still processed.
                                Log.Instance<PackageListViewModel>(this).Error("Error adding optional license");
                            }
                        }
            }

            // This runs after all optional parts have been tried, whatever their outcome.
            InstallLicenseFileResult installLicenseFileResult = await ((AIDLServiceLicenseInterface)LicenseInstallation.Instance).ApplyLicenseFile();
            // Three outcomes follow. Success goes on to the lock check, failure goes on to the
            // device update, and any other classification shows the issue alert.
            if (Classifications.IsSuccess(installLicenseFileResult.lResults))
            {
                string errorCode = null;
                // errorCode is filled in by the lock check and then handed to the validator.
                if (ThalesV3.Instance.IsLockedV3(LicenseSource.Local, ref errorCode))
                {
                    LicenseFileValidator licenseFileValidator = new LicenseFileValidator(platformSupport, errorCode, installedVersion);
                    // The serviceline services are awaited before the device update only when
                    // admin rights are present. Without them, the license alert is shown and no
                    // update happens.
                    if (licenseFileValidator.CheckAdminRights())
                    {
                        await ServicelineServices();
                        if (isFirstInstall)
                        {
                            UpdateDevice();
                        }
                        else
                        {
                            UpdateDeviceOnRelease();
                        }
                    }
                    else
                    {
                        TIMAlertDialogFragmentViewModel data = new TIMAlertDialogFragmentViewModel();
                        data.SetMessage(AlertDialogDialogMsgDialogTextKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()), AlertDialogDialogMsgDialogTextTitleLicenseKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()));
                        await navigationService.Navigate<AlertDialogTypes, bool>(data, AlertDialogTypes.DEFAULT_DIALOG, null, default(CancellationToken));
                    }
                    return;
                }

                // When the lock check returns false, the same license alert is shown and no update
                // runs.
                TIMAlertDialogFragmentViewModel data2 = new TIMAlertDialogFragmentViewModel();
                data2.SetMessage(AlertDialogDialogMsgDialogTextKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()), AlertDialogDialogMsgDialogTextTitleLicenseKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()));
                await navigationService.Navigate<AlertDialogTypes, bool>(data2, AlertDialogTypes.DEFAULT_DIALOG, null, default(CancellationToken));
                return;
            }
            // A failed license installation still lets the device update go ahead, just as the
            // non-zero deviceType path does.
            if (Classifications.IsFailure(installLicenseFileResult.lResults))
            {
                if (isFirstInstall)
                {
                    UpdateDevice();
                }
                else
                {
                    UpdateDeviceOnRelease();
                }
                return;
            }

            // This is reached when the result is classified neither as success nor as failure.
            // This alert uses the issue title instead of the license title.
            TIMAlertDialogFragmentViewModel adfvm = new TIMAlertDialogFragmentViewModel();
            adfvm.SetMessage(AlertDialogDialogMsgDialogTextKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()), AlertDialogDialogMsgDialogTextTitleIssueKey(Mvx.IoCProvider.Resolve<ILanguageLocaliser>()));
            await navigationService.Navigate<AlertDialogTypes, bool>(adfvm, AlertDialogTypes.DEFAULT_DIALOG, null, default(CancellationToken));
        }
    }
}

/*
 * Drives a screen where a user signs in, sees the licensed parts for one device serial, gives up a
 * chosen set of them, and then gets a fresh license file back. Before any command runs, the parent
 * fragment calls LoadArgumentsFromParentFragment to supply the serial, product type and hardware
 * used by every web call. The single SignInOrRelinquish command acts on
 * RelinquishLicenseButtonState. That state moves from SIGNIN to RELINQUISH after a listing, to
 * FINISH after a successful relinquish, and back to SIGNIN in Finish. The sign-in step stores the
 * user's email and unique id, and the relinquish call sends them. The view talks back through the
 * LoadRelinquishParts and RelinquishSelectedParts callbacks.
 */
using System;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using MilaTro.Core.Models.Messages;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Navigation;
using MilaTro.Core.IxlaDor;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;
using Brimeto.Logging;
using MilaTro.Core.WebServices;
using MilaTro.Droid.Utils;
using System.IO;
using File = System.IO.File;

namespace MilaTro.Core.ViewModels
{
    public class RelinquishLicenseFragmentViewModel : MvxViewModel
    {
        IMvxAndroidCurrentTopActivity _mvxAndroidCurrentTopActivity;
        AuthenticationHelper _authenticationHelper;
        IMvxMessenger _messenger;
        IMvxNavigationService _mvxNavigationService;
        IPlatformSupport _platformServices;
        /// <summary>
        /// Product type, serial and hardware are set only by LoadArgumentsFromParentFragment. Until
        /// then they are null, and they are passed to the web services as they stand.
        /// </summary>
        string _productType;
        public string _serial;
        string _hardware;
        /// <summary>
        /// Assigned only when the parent bundle contains the divisionRootUrl key.
        /// </summary>
        string divisionRootUrl;
        ILanguageLocaliser _languageLocaliser;
        /// <summary>
        /// Email and unique id come from a successful sign-in. If RelinquishProductLicenses runs
        /// before that, they are sent as null.
        /// </summary>
        private string _email;
        private string _uniqueId;
        /// <summary>
        /// Set by the view. It is called with the listed parts when the listing returns at least
        /// one part, and it is skipped while null.
        /// </summary>
        public Action<List<Part>> LoadRelinquishParts = null;
        /// <summary>
        /// Invoked when the command runs in the RELINQUISH state. Because of the null-conditional
        /// call, nothing happens if the view never set it.
        /// </summary>
        public Action RelinquishSelectedParts = null;
		/// <summary>
		/// Public backing field for RelinquishLicenseButtonState. Writing it directly skips the
		/// property-change notification.
		/// </summary>
		public RelinquishLicenseButtonState _relinquishLicenseButtonState = RelinquishLicenseButtonState.SIGNIN;
        /// <summary>
        /// Holds the parts from the last non-empty listing. It is cleared after a successful
        /// relinquish.
        /// </summary>
        public List<Part> PartList;

        public RelinquishLicenseFragmentViewModel(IMvxAndroidCurrentTopActivity topActivity, ILanguageLocaliser languageLocaliser, IMvxMessenger messenger, IMvxNavigationService navigationService, IPlatformSupport platformSupport)
        {
            _mvxAndroidCurrentTopActivity = topActivity;
            TextBoxVisibility = true;
            _platformServices = platformSupport;
            RelinquishLicenseButtonState = RelinquishLicenseButtonState.SIGNIN;
            _languageLocaliser = languageLocaliser;
            _messenger = messenger;
            Message = _languageLocaliser.LoginToListLicensesToRelinquish;
            _mvxNavigationService = navigationService;
        }
        private string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }
        private bool _textBoxVisibility;
        public bool TextBoxVisibility
        {
            get
            {
                return _textBoxVisibility;
            }
            set
            {
                SetProperty(ref _textBoxVisibility, value);
            }
        }

        public RelinquishLicenseButtonState RelinquishLicenseButtonState
        {
            get
            {
                return _relinquishLicenseButtonState;
            }
            set
            {
                SetProperty(ref _relinquishLicenseButtonState, value);
            }
        }

        /// <summary>
        /// The getter builds a new MvxCommand each time it is read. A state outside the three cases
        /// does nothing.
        /// </summary>
        public IMvxCommand SignInOrRelinquish => new MvxCommand(() =>
        {

            switch (RelinquishLicenseButtonState)
            {
                case RelinquishLicenseButtonState.SIGNIN:
                    ValidateWithTIDLogin();
                    break;

				case RelinquishLicenseButtonState.RELINQUISH:
                    RelinquishLicenses();
                    break;

				case RelinquishLicenseButtonState.FINISH:
                    Finish();
                    break;
            }

        });

        /// <summary>
        /// Downloads license.xml for the serial and replaces the shared license file on the device.
        /// Both result flags stay false if the response or its result is null, if no destination
        /// path is found, or if the downloaded file does not exist.
        /// </summary>
        private async Task<InstallLicenseFileResult> InstallLicenseFile()
        {
            var result = new InstallLicenseFileResult();
            TIMProgressDialogFragmentViewModel _progressBar = null;

            // A progress dialog is shown only when platform services exist, so later code has to
            // allow for a null _progressBar.
            if (_platformServices != null)
            {
                _progressBar = new TIMProgressDialogFragmentViewModel();

                var res = await _mvxNavigationService.Navigate<MvxBundle, bool>(_progressBar, new MvxBundle(new Dictionary<string, string> { { "isIndeterminate", "true" } }));

                _progressBar.UpdateProgressDialog(_languageLocaliser.GettingLicenseFile);
            }

            var relinquishProductsLicenseWebService = new PackageListDownloadWebService<bool>(LicenseFolders.serverUri(_languageLocaliser));
            var responseData = await relinquishProductsLicenseWebService.DownloadInstallEntryFromServer(new RestClient(), "license.xml", _serial, null);


            if (responseData != null)
            {
                if (responseData.Result != null)
                {
					var webresponse = responseData.Result;

					string licenseLocationOnDevice = null;
					// The web result is used as the path of the downloaded file, and it must exist
					// on disk before anything is replaced.
					if (LicenseUtils.GetDestinationPathForSharedLicenseFile("license.xml", out licenseLocationOnDevice) && File.Exists(webresponse))
					{
						try
						{
							// The old file is deleted before the unlicensed check. So an
							// unlicensed download leaves no license file at all, and File.Move
							// cannot fail because the target already exists.
							if (File.Exists(licenseLocationOnDevice))
							{
								File.Delete(licenseLocationOnDevice);
							}
							// Unlicensed case: the download is not moved and IsUnlicensedLicense
							// is set, which tells the caller not to show the install-failure
							// alert.
							if (LicenseUtils.CheckForUnlicensedLicense(webresponse))
							{
								result.LicenseFileInstalled = false;
								result.IsUnlicensedLicense = true;
							}
							else
							{
								File.Move(webresponse, licenseLocationOnDevice);
								result.LicenseFileInstalled = true;
							}
						}
						catch (Exception ex)
						{
							// Any IO failure is logged as a stack trace only and reported as not
							// installed.
							Log.Instance(this).Error(ex.StackTrace);
							result.LicenseFileInstalled = false;
						}
					}
                }
            }

            // Runs on every path, so the dialog closes whether or not the install worked.
            _progressBar?.DismissProgressDialog();

            return result;
        }

		private void RelinquishLicenses()
		{
			RelinquishSelectedParts?.Invoke();
		}

		/// <summary>
		/// Resets the state so a reused instance starts at sign-in again, then leaves the screen
		/// through the activity's back press.
		/// </summary>
		private void Finish()
        {
            RelinquishLicenseButtonState = RelinquishLicenseButtonState.SIGNIN;
            _mvxAndroidCurrentTopActivity.Activity.OnBackPressed();
        }

        /// <summary>
        /// Validates with tid login.
        /// </summary>
        public async void ValidateWithTIDLogin()
        {
            TIMProgressDialogFragmentViewModel _progressBar = null;
            // Kept in a field so that ViewDestroy can log out of whatever session this sign-in
            // opened.
            _authenticationHelper = new AuthenticationHelper();

            if (_platformServices != null)
            {
                _progressBar = new TIMProgressDialogFragmentViewModel();

                var res = await _mvxNavigationService.Navigate<MvxBundle, bool>(_progressBar, new MvxBundle(new Dictionary<string, string> { { "isIndeterminate", "true" } }));

                _progressBar.UpdateProgressDialog(_languageLocaliser.SigningIn);
            }

            var result = await _authenticationHelper.GetAccessTokenAsync(_mvxAndroidCurrentTopActivity.Activity);
            // The dialog is dismissed before the result is checked, so it closes on both success
            // and failure.
            if (_progressBar != null)
                _progressBar.DismissProgressDialog();

            // On success, the user's identity is kept for the relinquish call, and a second
            // progress dialog covers the listing request.
            if (result.Error == null)
            {
                _email = result.Result.UserInfo.Email;
                _uniqueId = result.Result.UserInfo.UniqueId;

                _progressBar = null;
                if (_platformServices != null)
                {
                    _progressBar = new TIMProgressDialogFragmentViewModel();

                    var res = await _mvxNavigationService.Navigate<MvxBundle, bool>(_progressBar, new MvxBundle(new Dictionary<string, string> { { "isIndeterminate", "true" } }));

                    _progressBar.UpdateProgressDialog(_languageLocaliser.GettingListOfLicenses);
                }

                var wsGetRelinquishParts = new GetRelinquishListWebService();
                var webResult = await wsGetRelinquishParts.GetRelinquishParts(new RestClient(),
                                                                              _serial,
                                                                              _productType,
                                                                              _hardware,
                                                                              _email,
                                                                              _uniqueId);
                
                if (_progressBar != null)
                    _progressBar.DismissProgressDialog();

                // A null result means the listing failed. Its error is shown, and the state stays
                // SIGNIN, so pressing the button again repeats the sign-in.
                if (webResult.Result == null)
                {
                    ShowAlertDialog(webResult.Error.Name, webResult.Error.Message);
                    return;
                }

                // With one or more parts, the message box is hidden and the list goes to the view
                // and to PartList. With none, the server's message is shown instead.
                if (webResult.Result.Parts != null && webResult.Result.Parts.PartList.Count > 0)
                {
                    TextBoxVisibility = false;
                    if (LoadRelinquishParts != null)
                        LoadRelinquishParts(webResult.Result.Parts.PartList);

                    PartList = webResult.Result.Parts.PartList;
                }
                else
                {
                    TextBoxVisibility = true;
                    Message = webResult.Result.Message;
                }

                // Moves to RELINQUISH even when the listing returned no parts.
                RelinquishLicenseButtonState = RelinquishLicenseButtonState.RELINQUISH;
            }
            else
            {
                // Sign-in failed: the alert is opened first and its text is filled in afterwards,
                // and the state is left at SIGNIN.
                var alert = new TIMAlertDialogFragmentViewModel();
                await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(alert, AlertDialogTypes.DEFAULT_DIALOG);
                alert.SetMessage(result.Error.Name, result.Error.Message);
            }
        }

        /// <summary>
        /// Relinquishs the product licenses.
        /// </summary>
        /// <param name="parts">Parts.</param>
        public async void RelinquishProductLicenses(List<string> parts)
        {
            TIMProgressDialogFragmentViewModel _progressBar = null;

            if (_platformServices != null)
            {
                _progressBar = new TIMProgressDialogFragmentViewModel();

                await _mvxNavigationService.Navigate<MvxBundle, bool>(_progressBar, new MvxBundle(new Dictionary<string, string> { { "isIndeterminate", "true" } }));

                _progressBar.UpdateProgressDialog(_languageLocaliser.RelinquishingLicenses);
            }

            // Delete generate license file from device before relinquishing.
            string licenseLocationOnDevice = null;
            // A failure to delete is logged and ignored, and the relinquish request is still sent.
            if (LicenseUtils.GetDestinationPathForSharedLicenseFile("license.xml", out licenseLocationOnDevice))
            {
                try
                {
                    if (File.Exists(licenseLocationOnDevice))
                        File.Delete(licenseLocationOnDevice);
                }
                catch (Exception ex)
                {
                    Log.Instance(this).Error(ex.StackTrace);
                }
            }

            // The request carries the serial, product type, chosen part ids, hardware and the
            // signed-in user's email and unique id.
            var relinquishProductsLicenseWebService = new RelinquishProdroctsLicenseWebService();

            var response = await relinquishProductsLicenseWebService.RelinquishLicense(new RestClient(),
                                                                                       _serial,
                                                                                       _productType,
                                                                                       parts,
                                                                                       _hardware,
                                                                                       _email,
                                                                                       _uniqueId);

            if (_progressBar != null)
                _progressBar.DismissProgressDialog();


            // One alert is opened before the outcome is known, and each branch below sets its
            // title and text.
            var alert = new TIMAlertDialogFragmentViewModel();

            await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(alert, AlertDialogTypes.DEFAULT_DIALOG);


            // Success path: a new license file is downloaded and installed, then checked against
            // this serial if a default shared path can be found.
            if (response.Error == null && response.Result != null && response.Result.Success)
            {
                var result = await InstallLicenseFile();
                if (result.LicenseFileInstalled)
                {
                    string licenseFilePath = null;
                    if (LicenseUtils.GetDefaultSharedLicenseFilePath(out licenseFilePath))
                    {
                        var licenseFileValidator = new LicenseFileValidator(_platformServices, licenseFilePath, _serial);
                        // An invalid or unlocatable file gets its own error alert, but the flow
                        // still goes on to the success message below.
                        if (!licenseFileValidator.IsValid())
                        {
                            var validationFailedAlert = new TIMAlertDialogFragmentViewModel();
                            validationFailedAlert.SetMessage(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Error,
                                                             Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToGetValidLicenseFileForDevice);
                            await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(validationFailedAlert,
                                                                                         AlertDialogTypes.DEFAULT_DIALOG);
                        }
                    }
                    else
                    {
                        var licenseFileMissingAlert = new TIMAlertDialogFragmentViewModel();
                        licenseFileMissingAlert.SetMessage(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Error,
                                                           Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToGetValidLicenseFileForDevice);
                        await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(licenseFileMissingAlert,
                                                                                     AlertDialogTypes.DEFAULT_DIALOG);
                    }
                }
                else if (!result.IsUnlicensedLicense)
                {
                    // Reached when the install did not happen and the download was not an
                    // unlicensed one. An unlicensed download shows no extra alert.
                    var installFailedAlert = new TIMAlertDialogFragmentViewModel();
                    installFailedAlert.SetMessage(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Error,
                                                  Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToRetrieveLicenseFile);
                    await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(installFailedAlert,
                                                                                 AlertDialogTypes.DEFAULT_DIALOG);
                }

                // This flag is set on every success path, whatever happened with the license
                // install.
                _platformServices.RefreshRequiredAfterLicenseChanges = true;
                alert.SetMessage(_languageLocaliser.Success,
                                 _languageLocaliser.SoftwareLicensesHaveBeenRelinquished.Replace("{0}", _serial));
                // FINISH makes the next command press call Finish and close the screen.
                RelinquishLicenseButtonState = RelinquishLicenseButtonState.FINISH;
                PartList = null;
            }
            else if (response.Error == null && response.Result != null && !response.Result.Success)
            {
                // The service answered without success, so its own message is shown, under the
                // localised Success title.
                alert.SetMessage(_languageLocaliser.Success, response.Result.Message);
            }
            else
            {
                // Covers every other case, where the error's name and message supply the alert
                // text.
                alert.SetMessage(response.Error.Name, response.Error.Message);
            }
        }
        /// <summary>
        /// Must run before the command is used. The keys productType, hardware and serial are read
        /// without checking that they exist.
        /// </summary>
        public void LoadArgumentsFromParentFragment(Android.OS.Bundle bundle)
        {
            _productType = bundle.GetString("productType");
            _hardware = bundle.GetString("hardware");
            if (bundle.ContainsKey("divisionRootUrl"))
                divisionRootUrl = bundle.GetString("divisionRootUrl");

            _serial = bundle.GetString("serial");
        }

		/// <summary>
		/// Opens a default alert and then sets its title and message.
		/// </summary>
		public async void ShowAlertDialog(string title, string message)
		{
			var alert = new TIMAlertDialogFragmentViewModel();
			await _mvxNavigationService.Navigate<AlertDialogTypes, bool>(alert, AlertDialogTypes.DEFAULT_DIALOG);
			alert.SetMessage(title, message);
		}

		/// <summary>
		/// Logs out only if a sign-in was attempted in this instance, and asks listeners to reload
		/// the product list before base teardown runs.
		/// </summary>
		public override void ViewDestroy(bool viewFinishing = true)
        {
            if (_authenticationHelper != null)
            {
                _authenticationHelper.LogOutFromTID();
            }
            if (_platformServices != null) // platformservice will be null in iOS as we are sending this from android only.
            {
                _messenger.Publish(new ProductListReloadMessage(this));
            }
            base.ViewDestroy(viewFinishing);
        }
    }
}

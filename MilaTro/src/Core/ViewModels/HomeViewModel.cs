/*
 * Runs the home screen's startup flow on Android. It passes the EULA and storage-permission gates,
 * checks the server for a newer branded build and offers or runs a self-update, connects to a
 * built-in receiver where the device has one, and finally opens the product list. A second flow
 * claims a shared entitlements mutex, activates pending entitlements after the user confirms, then
 * downloads, unzips and validates the license file, reporting each outcome in an alert dialog.
 * Answers from those dialogs arrive as messenger messages and are forwarded to the
 * HandleResponseFromUpdateDialog delegate. _newVersionEntry and _latestAppVersionName are set
 * before an update dialog is shown and are read later by UpdateApp.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Widget;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using Brimeto.Logging;
using MilaTro.Core;
using MilaTro.Core.Application;
using MilaTro.Core.DeviceManagement;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Processors;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MilaTro.Droid.Utils;

namespace MilaTro.Core.ViewModels
{
	public class HomeViewModel : BaseViewModel
	{
		#region fields

		// services
		private readonly IMvxAndroidCurrentTopActivity _topActivity;
		private readonly IMvxNavigationService _mvxNavigationService;
		private readonly ILanguageLocaliser _languageLocaliser;
		private readonly IPlatformSupport _platformSupport;
		private readonly IPackageManager _packageManager;
		private readonly IMvxMessenger _messenger;

		private MvxSubscriptionToken _subscriptionTokenAlertDialogResult;
		private MvxSubscriptionToken _subscriptionTokenRequeryReceiverInformation;
		/// <summary>
		/// Entry of the newer build chosen when an update dialog is offered; UpdateApp installs
		/// whatever this holds at that time.
		/// </summary>
		private IInstallEntry _newVersionEntry;
		/// <summary>
		/// Version number from the licensed-version service; UpdateApp passes it on as the manifest
		/// name for a licensed update.
		/// </summary>
		private string _latestAppVersionName;
		/// <summary>
		/// Receives each alert dialog answer, and CLOSE_APPLICATION when a production update fails;
		/// invoked null-conditionally, so a call does nothing while it is unassigned.
		/// </summary>
		public Action<AlertBoxReturnMessageState> HandleResponseFromUpdateDialog;

		private bool haveShownRootedDeviceMessage;
		private bool _deviceNotSupportedWarningShown;
		/// <summary>
		/// Last system information read from the receiver; stays null until a read succeeds and is
		/// sent to the product list as it stands.
		/// </summary>
		private RentaDexSystemInfo _rentadexSystemInfo;
		private bool _isLicensedVersion;
		/// <summary>
		/// Static, so the guard against overlapping receiver connections is shared by every
		/// instance of this view model.
		/// </summary>
		private static bool _connecting;

		#endregion

		#region constructors

		public HomeViewModel(IMvxAndroidCurrentTopActivity topActivity,
			IMvxNavigationService mvxNavigationService,
			ILanguageLocaliser languageLocaliser,
			IPlatformSupport platformSupport,
			IPackageManager packageManager,
			IMvxMessenger messenger)
		{
			_topActivity = topActivity;
			_mvxNavigationService = mvxNavigationService;
			_languageLocaliser = languageLocaliser;
			_platformSupport = platformSupport;
			_packageManager = packageManager;
			_messenger = messenger;
			// This subscription lives as long as the instance, because ViewDestroy removes only
			// the alert dialog subscription; each requery message starts a refreshing connection.
			_subscriptionTokenRequeryReceiverInformation = _messenger.Subscribe<RequeryReceiverInformationMessage>((a) => ConnectToMB2Receiver(true));
		}
		#endregion

		#region properties

		/// <summary>
		/// Read from platform support on each access, so it reflects the current foreground state
		/// rather than a cached one.
		/// </summary>
		public bool isApplicationInForeground {
			get { return _platformSupport.isApplicationInTheForeground; }
		}
		#endregion

		#region public methods

		public override void ViewCreated()
		{
			// Keeping the token in a field keeps the subscription alive until ViewDestroy
			// unsubscribes it.
			_subscriptionTokenAlertDialogResult = _messenger.Subscribe<AlertDialogResponseMessage>(HandleAlertDialogResult);
			base.ViewCreated();
		}

		public void ShowProducts()
		{
			StartProductListActivity();
		}

		/// <summary>
		/// Show the products list
		/// </summary>
		private void StartProductListActivity()
		{
			haveShownRootedDeviceMessage = false;
			if (haveShownRootedDeviceMessage)
			{
				if (!_isLicensedVersion || !_deviceNotSupportedWarningShown)
				{
					Log.Instance<HomeViewModel>(this).Trace("Device not supported by Contoso.");
					_deviceNotSupportedWarningShown = true;
					ShowRootedDeviceMessage();
					return;
				}
			}

			MvxBundle bundle = new MvxBundle();
			// _rentadexSystemInfo is null until the receiver has been read, so the product list may
			// receive no system information.
			bundle.Write("systemInfo", _rentadexSystemInfo);
			// The product list receives the system information under the key "systemInfo".
			_mvxNavigationService.Navigate<ProductTypeSelectorFragmentViewModel, MvxBundle>(bundle);
		}

		public void ShowAboutDialogWindow()
		{
			_mvxNavigationService.Navigate<AboutPageViewModel>();
		}

		/// <summary>
		/// Checking for updates starts the same EULA gate as startup, then goes on to the
		/// production version check.
		/// </summary>
		public void CheckForUpdates() => CheckEulaAndProceed();

		public void NavigateToInstallFiles() => ShowProducts();

		// The About page is the app's only settings screen.
		public void NavigateToSettings() => ShowAboutDialogWindow();

		public void ActivateEntitlementsFromDownloadLicense() => ActivateEntitlements();

		public void GrantPermissionMSG() => RetryPermissionsCheck();

		/// <summary>
		/// Sends CLOSE_APPLICATION through the same delegate that dialog answers use, so whatever
		/// is assigned there handles closing.
		/// </summary>
		public void CloseApplication() => HandleResponseFromUpdateDialog?.Invoke(AlertBoxReturnMessageState.CLOSE_APPLICATION);

		/// <summary>
		/// The user goes on without the offered update: the product list opens.
		/// </summary>
		public void DisposePlatformSupportEvents() => ShowProducts();

		/// <summary>
		/// Starts the app's services when the network is lost; true when one was started. The app
		/// holds none to start (the TIM service of part 001 is a binding with no implementation
		/// here), so none is.
		/// </summary>
		public bool CheckAndStartServices() => false;

		/// <summary>
		/// Activates the unactivated entitlements.
		/// </summary>
		public async void ActivateEntitlements()
		{
			// The whole activation runs only when the activation lock can be claimed; the
			// entitlements mutex is already held by the check that asked. Otherwise only an error
			// is logged.
			if (Utils.EntitlementsMutexClass.ClaimActivationLock())
			{
				// Activation runs under the activation lock; the entitlements mutex is released
				// only after the server call returns.
				WebServiceResult<ActivateEntitlementsResult> result = await ActivateEntitlementsAsync();

				Utils.EntitlementsMutexClass.ReleaseEntitlementsMutex();

				// A transport error shows its own name and message; a reply that arrives but
				// reports failure shows "Error" with the server's message; only success moves on
				// to the license download.
				if (result.Error != null)
				{
					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage(result.Error.Name, result.Error.Message);
					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
				}
				else if (result.Result.Success)
				{
					// download and validate the license for the activated entitlements
					DownloadAndValidateLicense();
				}
				else
				{
					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage("Error", result.Result.Message);
					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
				}
			}
			else
			{
				Brimeto.Logging.Log.Instance<HomeViewModel>(this).Error("Unable to get Activation Lock");
			}
		}

		/// <summary>
		/// Gets the total unactivated entitlements.
		/// </summary>
		/// <returns>The unactivated entitlements.</returns>
		private async Task<WebServiceResult<UnactivatedEntitlements>> GetUnactivatedEntitlementsAsync()
		{
			// The progress dialog is shown only while the app is in the foreground, so in the
			// background the request runs with no UI and nothing needs dismissing.
			TIMProgressDialogFragmentViewModel progressDialog = null;
			if (_platformSupport.isApplicationInTheForeground)
			{
				progressDialog = new TIMProgressDialogFragmentViewModel();
				MvxBundle bundle = new MvxBundle();
				bundle.Write("isIndeterminate", true);
				bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);
				progressDialog.UpdateProgressDialog(_languageLocaliser.GettingServerInformation);
			}

			var webService = new UnactivatedEntitlementsWebService();
			var result = await webService.GetUnactivatedEntitlementsAsync(new RestClient(),
				_platformSupport.SerialNumber,
				"brimetoaccess",
				DeviceType.DEVICE_TYPE_CONTROLLER.ToString());

			if (progressDialog != null)
				progressDialog.DismissProgressDialog();

			return result;
		}

		/// <summary>
		/// Activates the entitlements.
		/// </summary>
		/// <returns>The activate entitlements.</returns>
		private async Task<WebServiceResult<ActivateEntitlementsResult>> ActivateEntitlementsAsync()
		{
			TIMProgressDialogFragmentViewModel progressDialog = null;
			if (_platformSupport.isApplicationInTheForeground)
			{
				progressDialog = new TIMProgressDialogFragmentViewModel();
				MvxBundle bundle = new MvxBundle();
				bundle.Write("isIndeterminate", true);
				bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);
				progressDialog.UpdateProgressDialog(_languageLocaliser.ActivatingLicensesAndWarranties);
			}

			var webService = new ActivateEntitlementsWebService();
			var result = await webService.ActivateEntitlementsAsync(new RestClient(),
				_platformSupport.SerialNumber,
				"brimetoaccess",
				DeviceType.DEVICE_TYPE_CONTROLLER.ToString());

			if (progressDialog != null)
				progressDialog.DismissProgressDialog();

			return result;
		}

		/// <summary>
		/// Checks the and activate entitlements and download licenses.
		/// </summary>
		public async void CheckAndActivateEntitlementsAndDownloadLicenses()
		{
			if (Utils.EntitlementsMutexClass.ClaimEntitlementsMutex())
			{
				// Every early return below releases the mutex first, so a failed check leaves it
				// free for the next attempt.
				var result = await GetUnactivatedEntitlementsAsync();

				// If the app went to the background during the request, the check ends quietly
				// without any dialog.
				if (!_platformSupport.isApplicationInTheForeground)
				{
					Utils.EntitlementsMutexClass.ReleaseEntitlementsMutex();
					return;
				}

				if (result.Error != null)
				{
					Utils.EntitlementsMutexClass.ReleaseEntitlementsMutex();

					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage(result.Error.Name, result.Error.Message);

					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
					return;
				}

				if (!result.Result.Success)
				{
					Utils.EntitlementsMutexClass.ReleaseEntitlementsMutex();

					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage(
						MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().InternetError,
						result.Result.Message);

					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
					return;
				}

				// Pending entitlements lead to a confirmation dialog while the mutex stays held;
				// confirming calls ActivateEntitlementsFromDownloadLicense. With a count of 0 the
				// license download starts at once.
				if (result.Result.Entitlemenets.Count > 0)
				{
					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();

					dialog.SetMessage(
						MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Attention,
						MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().AboutToActivateWarrantiesWarning);

					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE_DIALOG);
				}
				else
				{
					DownloadAndValidateLicense();
				}
			}
			else
			{
				Log.Instance<HomeViewModel>(this).Error("Unable to claim EntitlementsMutex");
			}
		}

		/// <summary>
		/// Downloads the license file, validates it and reports the outcome.
		/// </summary>
		private async void DownloadAndValidateLicense()
		{
			// Released first, so both callers, the activation path and the no-entitlements path,
			// leave the mutex to this method.
			Utils.EntitlementsMutexClass.ReleaseEntitlementsMutex();

			InstallLicenseFileResult result = await DownloadAndInstallLicenseFileAsync();

			// Four outcomes: installed and valid gives success; installed but invalid, or with no
			// resolvable shared path, gives a validation error; an unlicensed license gives an
			// attention message; anything else reports that the file could not be retrieved.
			if (result.LicenseFileInstalled)
			{
				string licensePath = null;
				if (LicenseUtils.GetDefaultSharedLicenseFilePath(out licensePath))
				{
					// The validator is built from the installed file's path and this device's
					// serial number.
					LicenseFileValidator validator = new LicenseFileValidator(_platformSupport, licensePath, _platformSupport.SerialNumber);
					if (validator.IsValid())
					{
						// license install success dialog
						TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
						dialog.SetMessage(
							MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Success,
							MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().LicenseValidationSuccess);
						await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
					}
					else
					{
						// license install error dialog
						TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
						dialog.SetMessage(
							MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().InternetError,
							MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToGetValidLicenseFileForDevice);
						await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
					}
				}
				else
				{
					// license install error dialog
					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage(
						MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().InternetError,
						MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToGetValidLicenseFileForDevice);
					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
				}
			}
			else if (result.IsUnlicensedLicense)
			{
				TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
				dialog.SetMessage(
					MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().Attention,
					MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().DeviceIsNotLicensedForAnyProducts);
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
			}
			else
			{
				TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
				dialog.SetMessage(
					MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().InternetError,
					MvvmCross.Mvx.IoCProvider.Resolve<ILanguageLocaliser>().UnableToRetrieveLicenseFile);
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
			}
		}

		internal void CheckEulaAndProceed()
		{
			// Until the EULA has been shown, only its dialog opens and the version check does not
			// run from here.
			if (_platformSupport.WasEulaShown == false)
			{
				_mvxNavigationService.Navigate<EULADialogFragmentViewModel>();
			}
			else
			{
				CheckProductionVersion();
			}
		}

		/// <summary>
		/// Loads the package list from the server.
		/// </summary>
		/// <returns>The package list from the server.</returns>
		private async Task<WebServiceResult<Downloads>> LoadInstallEntryFromServer(string filename)
		{
			// Progress is shown only in the foreground and is dismissed once the download returns,
			// whatever its result.
			TIMProgressDialogFragmentViewModel progressDialog = null;
			if (_platformSupport.isApplicationInTheForeground)
			{
				progressDialog = new TIMProgressDialogFragmentViewModel();
				MvxBundle bundle = new MvxBundle();
				bundle.Write("isIndeterminate", true);
				bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);
				progressDialog.UpdateProgressDialog(_languageLocaliser.EnsuringTAIMUpToDate);
			}

			var webService =
				new PackageListDownloadWebService<Downloads>(filename);
			RestClient restClient = new RestClient();
			var result = await webService.DownloadPackageXML(restClient, _platformSupport.SerialNumber, "xml/downloads.xml");

			if (progressDialog != null)
				progressDialog.DismissProgressDialog();

			return result;
		}

		/// <summary>
		/// Checks whether a newer production version of the application is available.
		/// </summary>
		internal async void CheckProductionVersion()
		{
			// Both storage permissions must be granted; otherwise a toast is shown and startup
			// stops here, with no dialog and no navigation.
			if (!_platformSupport.HasPermissions(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE" }))
			{
				Toast.MakeText(_topActivity.Activity, _languageLocaliser.MissingPermission, ToastLength.Long).Show();
				return;
			}

			Log.Instance<HomeViewModel>(this).Info(string.Format("Manufacturer: {0}", Build.Manufacturer));
			Log.Instance<HomeViewModel>(this).Info(string.Format("Brand: {0}", Build.Brand));
			Log.Instance<HomeViewModel>(this).Info(string.Format("Model: {0}", Build.Model));
			Log.Instance<HomeViewModel>(this).Info(string.Format("Serial number: {0}", _platformSupport.SerialNumber));

			IApplicationPaths applicationPaths = MvvmCross.Mvx.IoCProvider.Resolve<IApplicationPaths>();
			// Clears old entries from the temporary downloads folder before anything new is
			// fetched, passing 30 as the age limit.
			FileUtils.RecursiveDeleteOlderFilesNotRecentlyDownloaded(applicationPaths.TempDownloadsAbsolutePath, 30);

			WebServiceResult<Downloads> entryResult =
				await LoadInstallEntryFromServer(LicenseFolders.serverUri(_languageLocaliser));

			// A null result ends the check silently, so neither the product list nor an update
			// dialog appears.
			if (entryResult == null)
				return;

			if (entryResult.Error != null)
			{
				TIMAlertDialogFragmentViewModel errorDialog = new TIMAlertDialogFragmentViewModel();
				// The dialog is opened first, and its title and message are filled in after
				// navigation returns.
				await _mvxNavigationService.Navigate(errorDialog, AlertDialogTypes.DEFAULT_DIALOG);

				errorDialog.SetMessage(entryResult.Error.Name, entryResult.Error.Message);
				return;
			}

			// An update is offered only when the server lists a branded self-update, self-update
			// is not disabled for the device, and the installed version name does not already
			// match that entry.
			if (entryResult.Result.BestBrandedSelfUpdate() != null && !_platformSupport.IMSelfUpdateDisabledForDevice &&
				!VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled(_packageManager.GetPackageVersionName(_platformSupport.PackageName),
					entryResult.Result.BestBrandedSelfUpdate().Version,
					_platformSupport.ShouldSwitchIMBrand))
			{
				_newVersionEntry = entryResult.Result.BestBrandedSelfUpdate();

				TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.PRODUCTION_VERSION_AVAILABLE_DIALOG);

				dialog.SetMessage(_languageLocaliser.ApplicationName, _languageLocaliser.IMNeedsUpdating);
				return;
			}

			// With no update to offer, licensed builds continue to the receiver and
			// licensed-version checks, while other builds open the product list directly.
			if (_platformSupport.IsLicensedBuild)
			{
				ContinueStartup();
			}
			else
			{
				StartProductListActivity();
			}
		}

		/// <summary>
		/// Updates the application.
		/// </summary>
		public void UpdateApp(AlertBoxReturnMessageState returnState)
		{
			// A production update reads its manifest from the server URI; a licensed update reads
			// it from the version name stored by ShowLicensedVersionAvailableDialog. Any other
			// answer is ignored.
			switch (returnState)
			{
				case AlertBoxReturnMessageState.DOWNLOAD_LATEST_PRODUCTION_VERSION:
					UpdateApp(LicenseFolders.serverUri(_languageLocaliser), returnState);
					break;

				case AlertBoxReturnMessageState.DOWNLOAD_LATEST_LICENSED_VERSION:
					UpdateApp(_latestAppVersionName, returnState);
					break;

				default:
					break;
			}
		}

		private async void UpdateApp(string manifestName, AlertBoxReturnMessageState returnState)
		{
			// Returns without a dialog when the app is in the background, so no update starts
			// there.
			if (!_platformSupport.isApplicationInTheForeground)
				return;

			TIMProgressDialogFragmentViewModel progressDialog = new TIMProgressDialogFragmentViewModel();
			MvxBundle bundle = new MvxBundle();
			// A determinate dialog, so install progress can be shown as a value.
			bundle.Write("isIndeterminate", false);
			bundle.Write("isDownload", false);
			bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);

			var multiTypeInstallAction = new MultiTypeInstallAction(_packageManager, manifestName, _platformSupport.SerialNumber);

			string progressMsg = string.Format("Downloading new version....");
			// Both the message and the percentage are captured by the handlers below, so each
			// update repeats the latest value of the other; for example, progress 40 followed by
			// status "Installing" shows "Installing" at 40.
			int progress = 0;

			void OnUpdateActionProgress(int value)
			{
				progress = value;
				// The dialog is only touched through RunOnUiThread on the current top activity.
				_topActivity.Activity.RunOnUiThread(() => progressDialog.UpdateProgressDialog(progressMsg, progress));
			}

			void OnUpdateActionResult(string message, bool value)
			{
				// The result message is written and the dialog dismissed in a single UI-thread
				// action, so the message is set before the dismiss.
				_topActivity.Activity.RunOnUiThread(() =>
				{
					progressDialog.UpdateProgressDialog(message);
					progressDialog.DismissProgressDialog();
				});
			}

			void OnUpdateActionStatus(string value)
			{
				progressMsg = value;
				_topActivity.Activity.RunOnUiThread(() => progressDialog.UpdateProgressDialog(progressMsg, progress));
			}

			multiTypeInstallAction.UpdateActionProgress += OnUpdateActionProgress;
			multiTypeInstallAction.UpdateActionResult += OnUpdateActionResult;
			multiTypeInstallAction.UpdateActionStatus += OnUpdateActionStatus;
			// Network failures during installation open a separate error dialog through
			// ShowNetworkErrorDialog.
			multiTypeInstallAction.ShowNetworkErrorDialog += ShowNetworkErrorDialog;

			// Installs the entry stored when the update dialog was offered; if none was stored, it
			// receives null.
			bool result = await multiTypeInstallAction.PerformActions(_newVersionEntry, true);

			// Only failure is handled here: a failed production update asks for the app to close,
			// while a failed licensed update falls back to the product list.
			if (!result)
			{
				if (returnState == AlertBoxReturnMessageState.DOWNLOAD_LATEST_PRODUCTION_VERSION)
				{
					HandleResponseFromUpdateDialog?.Invoke(AlertBoxReturnMessageState.CLOSE_APPLICATION);
				}
				else
				{
					ShowProducts();
				}
			}
		}

		/// <summary>
		/// Connects to the receiver or checks for a newer licensed version, depending on the device.
		/// </summary>
		private void ContinueStartup()
		{
			// The receiver check runs before HasBuiltInMB2Receiver is read.
			_platformSupport.CheckForMB2Receiver();
			if (_platformSupport.HasBuiltInMB2Receiver)
			{
				ConnectToMB2Receiver(false);
			}
			else
			{
				ShowLicensedVersionAvailableDialog();
			}
		}

		private async void ShowLicensedVersionAvailableDialog()
		{
			AvailableLicensedAppVersionWebService webService = new AvailableLicensedAppVersionWebService();
			WebServiceResult<LatestAndroidLicensedVersion> latestAndroidLicensedVersionResult = await webService.GetCurrentAvailableLicensedVersion(new RestClient(), _platformSupport.SerialNumber);
			// An empty or missing version number means no licensed build is offered, so the
			// product list opens.
			if (String.IsNullOrEmpty(latestAndroidLicensedVersionResult.Result.VersionNumber))
			{
				ShowProducts();
				return;
			}

			_latestAppVersionName = latestAndroidLicensedVersionResult.Result.VersionNumber;
			// The licensed version number is passed as the name that LoadInstallEntryFromServer
			// hands to the web service.
			WebServiceResult<Downloads> entryResult = await LoadInstallEntryFromServer(latestAndroidLicensedVersionResult.Result.VersionNumber);
			// An error, or a reply with no branded self-update, falls back to the product list.
			if ((entryResult.Error != null) || (entryResult.Result.BestBrandedSelfUpdate() == null))
			{
				ShowProducts();
				return;
			}

			// The same installed-version test as the production check decides whether the
			// licensed-version dialog is offered.
			if (!_platformSupport.IMSelfUpdateDisabledForDevice &&
				!VersionComparer.CheckIfBrandedTIMVersionIsAlreadyInstalled(_packageManager.GetPackageVersionName(_platformSupport.PackageName),
					entryResult.Result.BestBrandedSelfUpdate().Version,
					_platformSupport.ShouldSwitchIMBrand))
			{
				_newVersionEntry = entryResult.Result.BestBrandedSelfUpdate();

				TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.LICENSED_VERSION_AVAILABLE_DIALOG);

				dialog.SetMessage(_languageLocaliser.ApplicationName, 
					_languageLocaliser.LicensedIMVersionAvailable);
				return;
			}

			ShowProducts();
		}

		// This function is called only for the Controller application
		private async void ConnectToMB2Receiver(bool isRefreshing)
		{
			TIMProgressDialogFragmentViewModel progressDialog = null;

			// Callback from the receiver operation; it dismisses the progress dialog and keeps the
			// system information the receiver reports.
			async void HandleSystemInfo(RentaDexSystemInfo systemInfo)
			{
				// The progress dialog is released first, on the UI thread, whatever the callback
				// carries.
				_topActivity.Activity.RunOnUiThread(ReleaseProgressDialog);

				// Any error code other than "0" is shown with the receiver's error string, and the
				// information is not stored.
				if (systemInfo != null && systemInfo.ErrorCode != "0")
				{
					TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
					dialog.SetMessage("Error", systemInfo.ErrorString);
					await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);
					return;
				}

				if (systemInfo != null)
				{
					// Successful information is kept for the product list, and its serial number
					// and MB2 firmware version are written to shared preferences.
					_rentadexSystemInfo = systemInfo;

					var platformSupport = MvvmCross.Mvx.IoCProvider.Resolve<IPlatformSupport>();
					platformSupport.WriteSerialNumberToSharedPreference(systemInfo.SerialNumber);
					platformSupport.WriteFirmwareVersionToSharedPreference("MB2", systemInfo.System.FirmwareVersion);
					platformSupport.UsesTDC650CustomSerialNumber = true;
				}
			}

			void ReleaseProgressDialog()
			{
				progressDialog.HideProgressDialog();
				progressDialog.DismissProgressDialog();
			}

			// A call that arrives while a connection is in progress is only logged; the flag is
			// cleared once the read completes, whatever its result.
			if (!_connecting)
			{
				Log.Instance<HomeViewModel>(this).Trace("Connecting to MB2 receiver");

				_connecting = true;

				progressDialog = new TIMProgressDialogFragmentViewModel();
				MvxBundle bundle = new MvxBundle();
				bundle.Write("isIndeterminate", true);
				bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);
				progressDialog.UpdateProgressDialog(_languageLocaliser.ConnectingToReceiver);

				RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexSystemInfo> operation = 
					new RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexSystemInfo>();
				operation.ResultCallback += HandleSystemInfo;
				IApplicationPaths applicationPaths = MvvmCross.Mvx.IoCProvider.Resolve<IApplicationPaths>();
				// Reads the receiver over a fixed device path and writes its logs to the
				// application's RentaDex log directory.
				bool result = await operation.GetReceiverInfo("/dev/ttyHSL1", applicationPaths.RentaDexLogDirectoryAbsolutePath);

				// After a refresh, the stored information is published only if it exists; on the
				// first connection the product list opens. A failed read does neither.
				if (result)
				{
					if (isRefreshing)
					{
						if (_rentadexSystemInfo != null)
						{
							_messenger.Publish(new UpdatedReceiverInformationAvailableMessage(this, _rentadexSystemInfo));
						}
					}
					else
					{
						StartProductListActivity();
					}
				}

				_connecting = false;
			}
			else
			{
				Log.Instance<HomeViewModel>(this).Trace("Ignoring additional call to ConnectToMB2Receiver");
			}
		}

		private void HandleAlertDialogResult(AlertDialogResponseMessage dialogResponseMessage)
		{
			// The dialog's answer is carried in Sender as an AlertBoxReturnMessageState and is
			// passed on unchanged.
			AlertBoxReturnMessageState returnState = (AlertBoxReturnMessageState)dialogResponseMessage.Sender;
			HandleResponseFromUpdateDialog?.Invoke(returnState);
		}
		#endregion

		#region must override BaseViewModel abstract methods

		public override void ViewDestroy(bool viewFinishing = true)
		{
			// Only the subscription made in ViewCreated is removed; the requery subscription from
			// the constructor stays active.
			_messenger.Unsubscribe<AlertDialogResponseMessage>(_subscriptionTokenAlertDialogResult);
			base.ViewDestroy(viewFinishing);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Shows the dialog asking for the required permissions.
		/// </summary>
		internal async void CheckPermissions()
		{
			// Dialog type PERMISSIONS_REQUIRED_DIALOG; its message is set after navigation
			// returns.
			TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
			await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.PERMISSIONS_REQUIRED_DIALOG);

			dialog.SetMessage(_languageLocaliser.ApplicationName, _languageLocaliser.YouMustAllowTIMPhonePermissions);
		}

		/// <summary>
		/// Shows the unsupported device warning.
		/// </summary>
		private async void ShowRootedDeviceMessage()
		{
			TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
			// A licensed version gets a dialog that lets the user continue; otherwise the exit
			// dialog says the application will close.
			if (_isLicensedVersion)
			{
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.ROOTED_DEVICE_CONTINUE_DIALOG);

				dialog.SetMessage(_languageLocaliser.ApplicationName, 
					"Your device is not supported. However, you can temporarily continue with this development version.");
			}
			else
			{
				await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.ROOTED_DEVICE_EXIT_DIALOG);

				dialog.SetMessage(_languageLocaliser.ApplicationName, _languageLocaliser.YourDeviceIsNotSupportedThisApplicationWillNowClose);
			}
		}

		/// <summary>
		/// Shows the permissions required dialog again.
		/// </summary>
		internal async void RetryPermissionsCheck()
		{
			// Same dialog type as CheckPermissions, but it shows the missing-permission text.
			TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
			await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.PERMISSIONS_REQUIRED_DIALOG);

			dialog.SetMessage(_languageLocaliser.ApplicationName, _languageLocaliser.MissingPermission);
		}

		/// <summary>
		/// Shows a dialog for a network error.
		/// </summary>
		private async void ShowNetworkErrorDialog(Error error)
		{
			// Attached to the install action's network error event in UpdateApp, so each network
			// error opens its own dialog.
			TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
			await _mvxNavigationService.Navigate(dialog, AlertDialogTypes.DEFAULT_DIALOG);

			dialog.SetMessage(error.Name, error.Message);
		}

		/// <summary>
		/// Gets the license file.
		/// </summary>
		private async Task<InstallLicenseFileResult> DownloadAndInstallLicenseFileAsync()
		{
			// Starts as a result with no flags set; each return path below sets
			// LicenseFileInstalled explicitly.
			InstallLicenseFileResult licenseFileResult = new InstallLicenseFileResult();

			TIMProgressDialogFragmentViewModel progressDialog = null;
			if (_platformSupport.isApplicationInTheForeground)
			{
				progressDialog = new TIMProgressDialogFragmentViewModel();
				MvxBundle bundle = new MvxBundle();
				bundle.Write("isIndeterminate", true);
				bool navigateSuccess = await _mvxNavigationService.Navigate(progressDialog, bundle);
				progressDialog.UpdateProgressDialog(_languageLocaliser.GettingLicenseFile);
			}

			// The using block makes sure the disposer's Dispose runs on every return below,
			// including the one from the catch block.
			using (TIMProgressDialogFragmentViewModelDisposer progressDialogDisposer = new TIMProgressDialogFragmentViewModelDisposer(progressDialog))
			{
				PackageListDownloadWebService<bool> webService =
				new PackageListDownloadWebService<bool>(LicenseFolders.serverUri(_languageLocaliser));

				// Requests license.xml for this device's serial number; the result holds the local
				// path of the downloaded file.
				var result = await webService.DownloadInstallEntryFromServer(new RestClient(),
					"license.xml",
					_platformSupport.SerialNumber,
					null);

				if (result == null)
				{
					licenseFileResult.LicenseFileInstalled = false;
					return licenseFileResult;
				}

				// get the local path
				var path = result.Result;
				if (path == null)
				{
					licenseFileResult.LicenseFileInstalled = false;
					return licenseFileResult;
				}

				string extractDir = null;
				// Extraction happens only when a destination can be resolved and the downloaded
				// file exists; otherwise the method falls through to the not-installed result at
				// the end.
				if (LicenseUtils.GetDestinationPathForSharedLicenseFile("license.xml", out extractDir) == true)
				{
					if (System.IO.File.Exists(path))
					{
						try
						{
							// Any earlier extraction is deleted before the unlicensed check, so an
							// unlicensed reply also removes a previously installed license.
							if (Directory.Exists(extractDir))
							{
								Directory.Delete(extractDir, true);
							}

							// Unzip file
							if (LicenseUtils.CheckForUnlicensedLicense(path))
							{
								licenseFileResult.LicenseFileInstalled = false;
								licenseFileResult.IsUnlicensedLicense = true;
							}
							else
							{
								ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
								fastZip.ExtractZip(path, extractDir, null);

								licenseFileResult.LicenseFileInstalled = true;

								// The license time is recorded in UTC, and only after a successful
								// extraction.
								_platformSupport.LastLicenseTime = DateTime.UtcNow;
							}

							return licenseFileResult;
						}
						catch (Exception ex)
						{
							// Any failure while deleting or extracting is logged with its stack
							// trace and reported as not installed.
							Log.Instance<HomeViewModel>(this).Error(ex.StackTrace);

							licenseFileResult.LicenseFileInstalled = false;

							return licenseFileResult;
						}
					}
				}

				licenseFileResult.LicenseFileInstalled = false;
				return licenseFileResult;
			}
		}

		#endregion
	}
}

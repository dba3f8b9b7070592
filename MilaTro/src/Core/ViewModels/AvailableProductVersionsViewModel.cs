/*
 * Fetches and lists the software versions available for one product and device, and handles the
 * user's choice among them. Prepare reads the product, serial, hardware and device type from a
 * bundle. GetAvailableProductVersions downloads the device license, which may switch Hardware to
 * "AndroidBYOD". It then fetches the version list and restores the last choice saved in shared
 * preferences. The first version picked navigates to the update page, later picks publish a reload
 * message, and every pick is saved. A messenger subscription keeps the receiver system info
 * current for the details page, and Prepare must run before the fetch and selection paths, which
 * dereference _product.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using Version = MilaTro.Core.Models.Version;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MilaTro.Droid.Utils;

namespace MilaTro.Core.ViewModels
{
    public class AvailableProductVersionsViewModel : MvxViewModel<MvxBundle>
    {
        /// <summary>
        /// Decides receiver behaviour: receivers send an empty operating system to the version
        /// query and open the device info page on ViewAppearing.
        /// </summary>
        private DeviceType _deviceType;
        private IMvxMessenger _messenger;
        private IMvxNavigationService _navService;
        /// <summary>
        /// MvvmCross holds messenger subscriptions weakly by default, so this token is kept to keep
        /// the subscription alive for the view model's lifetime.
        /// </summary>
        private MvxSubscriptionToken _deviceLicensePackagesDownloadMessageSubscriptionToken;
        private IPlatformSupport _platformSupport;

        /// <summary>
        /// Supplied by the view; ViewAppearing calls it only for receivers and skips it when it is
        /// null.
        /// </summary>
        public Action ShowDeviceInfoPage;
        /// <summary>
        /// Supplied by the view; ReleaseNotes calls it with the release notes URL after macro
        /// substitution.
        /// </summary>
        public Action<string> LoadReleaseNotesPage;
        /// <summary>
        /// False until the first selection opens the update page. After that, selections publish a
        /// reload message instead, and picking the same key again does nothing.
        /// </summary>
        private bool _hasUserConfirmed = false;

        private IMvxAndroidCurrentTopActivity _topActivity;
        private Product _product;
        private string _serial;
        public string Serial { get => _serial; set => SetProperty(ref _serial, value); }

        public Drawable ProductImage
        {
            // Requires Prepare to have set _product first.
            get { return _product.ImageSrc; }
        }

        private string _hardware;
        public string Hardware { get => _hardware; set => SetProperty(ref _hardware, value); }

        /// <summary>
        /// Maps three model names, ignoring case, to short labels, for example "mobilemapper60_2"
        /// gives "MM60_2". Each match is exact, so "MOBILEMAPPER60" is not mistaken for the "_2"
        /// variant, and any other value is returned unchanged.
        /// </summary>
        public string HardwareDisplayName
        {
            get
            {
                if (_hardware.Equals("MOBILEMAPPER60", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "MM60";
                }
                else if (_hardware.Equals("MOBILEMAPPER60_2", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "MM60_2";
                }
                else if (_hardware.Equals("MOBILEMAPPER6", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "MM6";
                }
                else
                {
                    return _hardware;
                }
            }
        }

        private ILanguageLocaliser _languageLocaliser;
        private MvxCommand<Version> _selectedProductVersionCommand;
        /// <summary>
        /// Starts empty so bindings see an empty list before the fetch completes.
        /// </summary>
        private List<Version> _versions = new List<Version>();
        /// <summary>
        /// Comes from Prepare when the bundle has it, otherwise from the latest update message;
        /// GoToReceiverDetailsPage does nothing while it is null.
        /// </summary>
        private RentaDexSystemInfo _systemInfo;
        private Version _currentSelectedVersion;

        public AvailableProductVersionsViewModel(
            IMvxAndroidCurrentTopActivity topActivity,
            IMvxMessenger messenger,
            IMvxNavigationService navService,
            ILanguageLocaliser languageLocaliser,
            IPlatformSupport platformSupport)
        {
            _topActivity = topActivity;
            _messenger = messenger;
            _navService = navService;
            _languageLocaliser = languageLocaliser;
            _platformSupport = platformSupport;

            // Each message replaces the stored system info with the newer one.
            _deviceLicensePackagesDownloadMessageSubscriptionToken = messenger.Subscribe<UpdatedReceiverInformationAvailableMessage>((UpdatedReceiverInformationAvailableMessage message) =>
            {
                _systemInfo = message.SystemInfo;
            });
        }

        public IMvxCommand SelectedProductVersion
        {
            get { return _selectedProductVersionCommand; }
        }

        /// <summary>
        /// Builds a new command on every get; ReleaseNotes does nothing unless the product, its
        /// config and its release notes URL are all set.
        /// </summary>
        public IMvxCommand ShowReleaseNotes
        {
            get { return new MvxCommand(ReleaseNotes); }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            if (_deviceType == DeviceType.DEVICE_TYPE_RECEIVER)
            {
                if (ShowDeviceInfoPage == null)
                    return;
                this.ShowDeviceInfoPage();
            }
        }

        private void ReleaseNotes()
        {
            if (null != _product)
            {
                if (null != _product.Config)
                {
                    if (null != _product.Config.ReleaseNotesURL)
                    {
                        // Replaces the URL's macros using the serial, hardware and product before
                        // handing it to the view.
                        LoadReleaseNotesPage(URLUtils.SubstituteURLMacros(_serial, _hardware, _product, _product.Config.ReleaseNotesURL));
                    }
                }
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
        }

        public override void Start()
        {
            // The command is only created here, so SelectedProductVersion returns null until Start
            // has run.
            _selectedProductVersionCommand = new MvxCommand<Version>(SelectedProductVersionCommandAction);
            base.Start();
        }

        public void StartDataServices() => GetAvailableProductVersions();

        public IMvxCommand GetAvailableVersions
        {
            get { return new MvxCommand(GetAvailableProductVersions); }
        }

        public IMvxCommand ShowReceiverDetails
        {
            get { return new MvxCommand(GoToReceiverDetailsPage); }
        }

        public Version CurrentSelectedVersion
        {
            get => _currentSelectedVersion;
            set => SetProperty(ref _currentSelectedVersion, value);
        }

        private void GoToReceiverDetailsPage()
        {
            // Without system info there is nothing to show, so the tap is ignored.
            if (null != _systemInfo)
            {
                MvxBundle parameters = new MvxBundle();
                parameters.Write("product", _product);
                parameters.Write("systemInfo", _systemInfo);

                _navService.Navigate<RentaDexDeviceInfoViewModel, MvxBundle>(parameters);
            }
        }

        public List<Version> AvailableVersions
        {
            get { return _versions; }
            set => SetProperty(ref _versions, value);
        }

        /// <summary>
        /// Expects a non-null version, since its Key is read. For example, after "A" is confirmed,
        /// picking "A" again returns early, while picking "B" republishes the package list for "B".
        /// </summary>
        private void SelectedProductVersionCommandAction(Version pVersion)
        {
            if (null != _currentSelectedVersion)
            {
                if (_currentSelectedVersion.Key.Equals(pVersion.Key))
                {
                    if (_hasUserConfirmed)
                    {
                        return;
                    }
                }
            }

            // Written to the field directly, so no property change is raised for
            // CurrentSelectedVersion here.
            _currentSelectedVersion = pVersion;

            MvxBundle bundle = null;

            bundle = new MvxBundle();
            bundle.Write("serial", _serial);
            bundle.Write("hardware", _hardware);
            // Product details are added only when a product exists. The serial, hardware, device
            // type and version key are always written.
            if (null != _product)
            {
                bundle.Write("product", _product);
                bundle.Write("productType", _product.Key);
                bundle.Write("productName", _product.Display);
            }
            bundle.Write("deviceType", _deviceType);
            bundle.Write("versionKey", pVersion.Key);

            // The first confirmed pick navigates and sets the flag, so later picks go through the
            // messenger to the already open page.
            if (!_hasUserConfirmed)
            {
                _navService.Navigate<UpdateLicenseTabPageViewModel, MvxBundle>(bundle);
                _hasUserConfirmed = true;
            }
            else
            {
                _messenger.Publish(new PackageListReloadMessage(bundle));
            }

            // Saves the product key and version key pair so that the next fetch can preselect this
            // version.
            IPlatformSupport _mPlatformSupport = MvvmCross.Mvx.IoCProvider.Resolve<IPlatformSupport>();
            _mPlatformSupport.WriteLastSelectedProductVersionToSharedPreference(_product.Key, pVersion.Key);
        }

        public bool isReceiverAttached
        {
            get { return _deviceType == DeviceType.DEVICE_TYPE_RECEIVER; }
        }

        private async Task<WebServiceResult<License>> GetDeviceLicense()
        {
            // Downloads the serial's "license.xml" from the license server, whose address comes
            // from the localiser.
            PackageListDownloadWebService<License> _licenseFileDownloadWebServices = new PackageListDownloadWebService<License>(LicenseFolders.serverUri(_languageLocaliser));
            return await _licenseFileDownloadWebServices.DownloadPackageXML(new RestClient(), _serial, "license.xml");
        }

        /// <summary>
        /// Calls the web services to get the available software versions for a receiver
        /// </summary>
        public async void GetAvailableProductVersions()
        {
            // The dialog is only created when the network is available; it stays null otherwise,
            // so every later dialog update is guarded.
            TIMProgressDialogFragmentViewModel progressDialogFragmentViewModel = null;
            bool result = false;

            if (_platformSupport.IsNetworkAvailable)
            {
                progressDialogFragmentViewModel = new TIMProgressDialogFragmentViewModel();
                MvxBundle progressParameters = new MvxBundle();
                progressParameters.Write("isIndeterminate", true);
                result = await _navService.Navigate<MvxBundle, bool>(progressDialogFragmentViewModel, progressParameters);

                progressDialogFragmentViewModel.UpdateProgressDialog(string.Format(_languageLocaliser.GettingLicenseFile));
            }

            // The license is requested even without a network, and an error simply skips the
            // license handling below.
            WebServiceResult<License> deviceLicenseResult = await GetDeviceLicense();

            if (null == deviceLicenseResult.Error)
            {
                // A license whose serial number is "UNLICENSED", in any case, is not stored. Any
                // other license becomes the current device license and is checked for the hardware
                // override.
                if (string.Compare(deviceLicenseResult.Result.serialNumber, "UNLICENSED", true) != 0)
                {
                    StaticProductStateVars.CurrentDeviceLicense = deviceLicenseResult.Result;

                    if (null != _product)
                    {
                        if (null != _product.Config)
                        {
                            if (LicenseUtils.LicensedForHardwareOverride(StaticProductStateVars.CurrentDeviceLicense, _product.Config.LicensesToCheckForAndroidBYODDeviceOverride))
                            {
                                // Set through the property before the version query below, so that
                                // query sends "AndroidBYOD" as the hardware.
                                Hardware = "AndroidBYOD";
                            }
                        }
                    }
                }
            }

            if (null != progressDialogFragmentViewModel)
            {
                progressDialogFragmentViewModel.UpdateProgressDialog(string.Format(_languageLocaliser.GettingListOfAvailableVersions));
            }

            string operatingSystem = "";

            // Receivers send an empty operating system; every other device type sends "Android".
            if (DeviceType.DEVICE_TYPE_RECEIVER != _deviceType)
            {
                operatingSystem = "Android";
            }

            AvailableProductVersionsWebService _webService = new AvailableProductVersionsWebService(_product.DivisionRootUrl);
            WebServiceResult<AvailableProductVersions> result2 = await _webService.FetchProductVersions(new RestClient(), Serial, _product.Key, _hardware, operatingSystem);

            if (null != progressDialogFragmentViewModel)
            {
                progressDialogFragmentViewModel.DismissProgressDialog();
            }

            if (null == result2.Error)
            {
                // Assigned through the property so bindings are notified; each version then
                // formats its display string from the product config.
                this.AvailableVersions = result2.Result.Versions;

                foreach (var version in _versions)
                {
                    version.SetVersionStringForDisplay(_product.Config);
                }

                string lastSelectedProductVersion = null;

                IPlatformSupport _mPlatformSupport = MvvmCross.Mvx.IoCProvider.Resolve<IPlatformSupport>();
                lastSelectedProductVersion = _mPlatformSupport.ReadLastSelectedProductVersionFromSharedPreference(_product.Key);

                // Restores the saved pick. For example, a saved key "2.1" with keys ["2.0","2.1"]
                // finds index 1, while a key no longer offered gives -1 and leaves the selection
                // unchanged.
                if (null != lastSelectedProductVersion)
                {
                    int position = _versions.FindIndex(n => n.Key == lastSelectedProductVersion);

                    if (position >= 0)
                    {
                        this.CurrentSelectedVersion = _versions[position];
                    }
                }
            }
            else
            {
                // On a fetch error the list keeps its previous contents, and an alert dialog shows
                // the error's name and message.
                TIMAlertDialogFragmentViewModel alertDialogFragmentViewModel = new TIMAlertDialogFragmentViewModel();
                result = await _navService.Navigate<AlertDialogTypes, bool>(alertDialogFragmentViewModel, AlertDialogTypes.DEFAULT_DIALOG);

                alertDialogFragmentViewModel.SetMessage(result2.Error.Name, result2.Error.Message);
            }
        }

        /// <summary>
        /// Reads the values the rest of the view model depends on; "systemInfo" is optional and
        /// read only when the bundle contains it.
        /// </summary>
        public override void Prepare(MvxBundle parameters)
        {
            _product = parameters.Read<Product>("product");

            Serial = parameters.Read<string>("serial");

            Hardware = parameters.Read<string>("hardware");

            _deviceType = parameters.Read<DeviceType>("deviceType");

            if (parameters.Data.ContainsKey("systemInfo"))
            {
                _systemInfo = parameters.Read<RentaDexSystemInfo>("systemInfo");
            }
        }
    }
}

/*
 * Loads and shows the products that can be installed on a controller or a receiver, and opens the
 * version list for a chosen product. Prepare reads the device type, hardware and serial, which
 * GetAvailableProducts then sends to AvailableProductsWebService. The static
 * showOnlyNotArchivedVersions flag, exposed inverted as ShowAllProducts, picks licensed-only or
 * all versions. It is shared by every instance. Messenger subscriptions made in the constructor
 * drive reloads, store newer receiver information and pass alert responses to the view.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MvvmCross.Platforms.Android;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using System;
using MvvmCross;

namespace MilaTro.Core.ViewModels
{
    public class ProductListFragmentViewModel : MvxViewModel<MvxBundle>
    {
        private DeviceType mDeviceType;
        private string mHardware = "";
        private string mSerial = "";
        /// <summary>
        /// Static, so setting ShowAllProducts on one list also changes what the next request from
        /// any other list asks for.
        /// </summary>
        private static bool showOnlyNotArchivedVersions = true;

        private List<Product> availableProducts = new List<Product>();

        public IMvxCommand GetAvailableVersionsCommand
        {
            get
            {
                return new MvxCommand<Product>(DoUpdateBtnClick);
            }
        }

        public List<Product> AvailableProducts
        {
            get
            {
                return availableProducts;
            }
            set
            {
                SetProperty(ref availableProducts, value);
            }
        }

        /// <summary>
        /// Stored inverted: setting true writes false into the static flag, and the getter negates
        /// it back.
        /// </summary>
        public bool ShowAllProducts
        {
            get
            {
                return !showOnlyNotArchivedVersions;
            }
            set
            {
                SetProperty(ref showOnlyNotArchivedVersions, !value);
            }
        }

        public IMvxCommand ShowAllProductsClick
        {
            get
            {
                return new MvxCommand(DoShowAllProductsClick);
            }
        }

        /// <summary>
        /// Requests with whatever the flag holds now, and with no automatic fall-back to all
        /// versions.
        /// </summary>
        public void DoShowAllProductsClick()
        {
            GetAvailableProducts(false);
        }

        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger drops a subscription once
        /// its token is garbage collected.
        /// </summary>
        MvxSubscriptionToken ProductListReloadMessageToken;
        MvxSubscriptionToken AlertDialogResponseToken;
        MvxSubscriptionToken UpdatedReceiverInformationAvailableToken;

        IMvxAndroidCurrentTopActivity TopActivity;
        IMvxNavigationService NavigationService;
        ILanguageLocaliser Localiser;
        IPlatformSupport PlatformSupport;

        /// <summary>
        /// Set by the view. Alert responses arriving while it is null are ignored.
        /// </summary>
        public Action<AlertBoxReturnMessageState> HandleResponseFromAlertDialog;

        RentaDexSystemInfo lastRentaDexInfoForWebServices = null;

        public ProductListFragmentViewModel(IMvxAndroidCurrentTopActivity topActivity, IMvxNavigationService navService, IMvxMessenger mvxMessenger, ILanguageLocaliser languageLocaliser, IPlatformSupport platformSupport)
        {
            TopActivity = topActivity;
            NavigationService = navService;
            Localiser = languageLocaliser;
            PlatformSupport = platformSupport;

            ProductListReloadMessageToken = mvxMessenger.Subscribe<ProductListReloadMessage>(HandleProductListReloadMessage);
            AlertDialogResponseToken = mvxMessenger.Subscribe<AlertDialogResponseMessage>(HandleAlertDialogResponse);
            UpdatedReceiverInformationAvailableToken = mvxMessenger.Subscribe<UpdatedReceiverInformationAvailableMessage>(HandleUpdatedReceiverInformationAvailable);
        }

        private void HandleUpdatedReceiverInformationAvailable(UpdatedReceiverInformationAvailableMessage systemInfo)
        {
            lastRentaDexInfoForWebServices = systemInfo.SystemInfo;
        }

        private void HandleProductListReloadMessage(ProductListReloadMessage msg)
        {
            // Clears the refresh request, puts the list back to licensed-only and reloads with the
            // fall-back allowed.
            PlatformSupport.RefreshRequiredAfterLicenseChanges = false;

            ShowAllProducts = false;
            GetAvailableProducts(true);
        }

        private void HandleAlertDialogResponse(AlertDialogResponseMessage alertDialogResponseMessage)
        {
            // The message carries its state in Sender, so the cast recovers the value the
            // publisher passed, such as CHECK_FOR_UPDATE from the licence dialog.
            AlertBoxReturnMessageState msgContent = (AlertBoxReturnMessageState)alertDialogResponseMessage.Sender;
            HandleResponseFromAlertDialog?.Invoke(msgContent);
        }

        public override void Start()
        {
            base.Start();
        }

        public async void GetAvailableProducts(bool allowAutoShowAll)
        {
            AvailableProductsWebService service = new AvailableProductsWebService();

            TIMProgressDialogFragmentViewModel progress = null;
            // The progress dialog is only created when the app is in the foreground. The later
            // steps check progress for null, so a background reload runs without one.
            if(PlatformSupport.isApplicationInTheForeground)
            {
                progress = new TIMProgressDialogFragmentViewModel();
            }

            if (progress != null)
            {
                MvxBundle bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);

                // Waits for the navigation to finish before setting the message, so the dialog
                // exists when its text is updated.
                await NavigationService.Navigate<MvxBundle, bool>(progress, bundle);
                progress.UpdateProgressDialog(string.Format(Localiser.GettingListOfAvailableProducts));
            }

            // Another list (the one a left screen replaces) may flip the shared flag while this
            // request runs; the fall-back below goes by what this request asked for.
            bool askedLicensedOnly = showOnlyNotArchivedVersions;
            WebServiceResult<AvailableProducts> result;

            // Controllers and receivers send different literal version and type arguments. Both
            // pass the current value of the static flag.
            if (mDeviceType == DeviceType.DEVICE_TYPE_CONTROLLER)
            {
                result = await service.GetAvailableProductsAsync(new RestClient(), mSerial, "0.0.0.0", mHardware, "standard", showOnlyNotArchivedVersions);
            }
            else if(mDeviceType == DeviceType.DEVICE_TYPE_RECEIVER)
            {
                result = await service.GetAvailableProductsAsync(new RestClient(), mSerial, "", mHardware, "Receiver", showOnlyNotArchivedVersions);
            }
            else
            {
                result = null;
            }

            // The progress dialog is dismissed before any error dialog is shown.
            if(progress != null)
            {
                progress.DismissProgressDialog();
            }

            // On error AvailableProducts keeps its previous list, so the empty check below tests
            // that old list.
            if (result.Error == null)
            {
                AvailableProducts = result.Result.Products;
            }
            else
            {
                TIMAlertDialogFragmentViewModel dialog = new TIMAlertDialogFragmentViewModel();
                await NavigationService.Navigate<AlertDialogTypes, bool>(dialog, AlertDialogTypes.DEFAULT_DIALOG);

                dialog.SetMessage(result.Error.Name, result.Error.Message);
            }

            // If there are none available, fall back to showing all versions, including the archived versions.
            if(AvailableProducts.Count == 0 && allowAutoShowAll)
            {
                // The second call passes false, so the fall-back runs at most once. For example, a
                // licensed-only request returning 0 products clears the flag and asks again for
                // all versions. If that also returns 0, it stops. Debranded builds never fall
                // back.
                if(askedLicensedOnly && Mvx.IoCProvider.Resolve<IPlatformSupport>().CurrentIMFlavour != Brand.Debranded)
                {
                    showOnlyNotArchivedVersions = false;
                    GetAvailableProducts(false);
                }
            }
        }

        // Navigate to the version listing fragment
        public void GetAvailableVersionsOfAProduct(Product product)
        {
            MvxBundle bundle = new MvxBundle();
            bundle.Write("deviceType", mDeviceType);

            // System info is only added once it is known, either from Prepare or from a later
            // receiver update message.
            if (lastRentaDexInfoForWebServices != null)
            {
                bundle.Write("systemInfo", lastRentaDexInfoForWebServices);
            }

            bundle.Write("product", product);
            bundle.Write("hardware", mHardware);
            bundle.Write("serial", mSerial);

            // The navigation is not awaited, so this method returns before the version list opens.
            NavigationService.Navigate<AvailableProductVersionsViewModel, MvxBundle>(bundle);
        }

        /// <summary>
        /// Without a deviceType entry, the device type keeps its default value and hardware and
        /// serial stay empty.
        /// </summary>
        public override void Prepare(MvxBundle parameters)
        {
            if (parameters.Data.ContainsKey("deviceType"))
            {
                mDeviceType = parameters.Read<DeviceType>("deviceType");

                if (mDeviceType == DeviceType.DEVICE_TYPE_CONTROLLER)
                {
                    mHardware = Mvx.IoCProvider.Resolve<IPlatformSupport>().HardwareModel;
                    mSerial = Mvx.IoCProvider.Resolve<IPlatformSupport>().SerialNumber;
                }
                else if(mDeviceType == DeviceType.DEVICE_TYPE_RECEIVER)
                {
                    // A receiver without systemInfo keeps empty hardware and serial strings, and
                    // those empty values are sent in the request.
                    if (parameters.Data.ContainsKey("systemInfo"))
                    {
                        lastRentaDexInfoForWebServices = parameters.Read<RentaDexSystemInfo>("systemInfo");
                        mHardware = lastRentaDexInfoForWebServices.ProductName;
                        mSerial = lastRentaDexInfoForWebServices.SerialNumber;
                    }
                }
            }
        }

        private void DoUpdateBtnClick(Product product)
        {
            GetAvailableVersionsOfAProduct(product);
        }
    }
}

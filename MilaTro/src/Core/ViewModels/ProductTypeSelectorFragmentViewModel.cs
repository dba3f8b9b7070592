/*
 * A view model lets the user choose controller or receiver as the product type. It records the
 * choice in the shared platform support service and navigates to the product list, passing a
 * bundle with the device type and, when one is held, the system info. System info comes either
 * from the bundle given to Prepare or from updated receiver information messages, and whichever
 * assigns last is the one kept. The two selection flags let the matching radio button show as
 * checked when the user comes back.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using MvvmCross.Navigation;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Messages;
using MvvmCross.Plugin.Messenger;
using MilaTro.Core.Utils;
using MilaTro.Core.Models.DeviceOperation;
using MvvmCross.Base;

namespace MilaTro.Core.ViewModels
{
    public class ProductTypeSelectorFragmentViewModel : MvxViewModel<MvxBundle>
    {
        #region Fields
        private bool _isControllerSelected = false;
        private bool _isReceiverSelected = false;
        /// <summary>
        /// Holding this token keeps the messenger subscription alive, since MvvmCross subscriptions
        /// are weak by default.
        /// </summary>
        private MvxSubscriptionToken _reectedReceiverSubscriptionToken;
        private MvxCommand _controllerOptionCommand;
        private MvxCommand _receiverOptionCommand;

        // Controlled via public members & services
        private MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity _topActivity;
        private IMvxNavigationService _mvxNavigationService;
        private IPlatformSupport _platformSupport;

        /// <summary>
        /// Stays null until Prepare or a message supplies a value; while null, the navigation
        /// bundle has no systemInfo key.
        /// </summary>
        private RentaDexSystemInfo _SystemInfo = null;

        #endregion

        #region Properties

        /// <summary>
        /// The flag to show the RadioButton selected at the user navigating back
        /// if ModelType == Controller
        /// </summary>
        public bool IsControllerSelected
        {
            get { return _isControllerSelected; }
            set
            {
                SetProperty(ref _isControllerSelected, value);
            }
        }

        /// <summary>
        /// The flag to show the RadioButton selected at the user navigating back
        /// if ModelType == Receiver
        /// </summary>
        public bool IsReceiverSelected
        {
            get { return _isReceiverSelected; }
            set
            {
                SetProperty(ref _isReceiverSelected, value);
            }
        }

        /// <summary>
        /// Read through to the platform service on each get, and no change notification is raised
        /// for it.
        /// </summary>
        public bool DoesDeviceSupportConnectionToReceiver
        {
            get { return _platformSupport.DeviceSupportsConnectionsToReceiver; }
        }
        #endregion
        public ProductTypeSelectorFragmentViewModel(MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity topActivity, IMvxNavigationService mvxNavigationService, IMvxMessenger mvxMessenger, IPlatformSupport platformSupport)
        {
            _topActivity = topActivity;
            _mvxNavigationService = mvxNavigationService;
            _platformSupport = platformSupport;

            // Each message replaces the stored system info, so the next navigation passes the
            // newest value.
            _reectedReceiverSubscriptionToken = mvxMessenger.Subscribe<UpdatedReceiverInformationAvailableMessage>((msg) => HandleUpdatedReceiverInfoAvailableMessage(msg));
        }

        void HandleUpdatedReceiverInfoAvailableMessage(UpdatedReceiverInformationAvailableMessage msg)
        {
            _SystemInfo = msg.SystemInfo;
        }

        #region Controls properties
        public IMvxCommand ControllerOptionCommand
        {
            // Returns null until Start has created the command.
            get { return _controllerOptionCommand; }
        }

        public IMvxCommand ReceiverOptionCommand
        {
            get { return _receiverOptionCommand; }
        }
        #endregion

        #region ViewModel lifecycle
        public override void Start()
        {
            // Commands are built here rather than in the constructor, so bindings read before
            // Start get null.
            _controllerOptionCommand = new MvxCommand(() => OnControllerOptionClicked());

            _receiverOptionCommand = new MvxCommand(() => OnReceiverOptionClicked());

            base.Start();
        }
        #endregion

        #region GUI actions
        private void OnControllerOptionClicked()
        {
            GetAvailableProducts(DeviceType.DEVICE_TYPE_CONTROLLER);
        }

        private void OnReceiverOptionClicked()
        {
            GetAvailableProducts(DeviceType.DEVICE_TYPE_RECEIVER);
        }

        /// <summary>
        /// After this call exactly one of the two flags is true, so the radio buttons stay
        /// exclusive.
        /// </summary>
        private void SetSelectedControllerReceiverValues(bool controllerSelected)
        {
            if (controllerSelected)
            {
                IsControllerSelected = true;
                IsReceiverSelected = false;
            }
            else
            {
                IsControllerSelected = false;
                IsReceiverSelected = true;
            }
        }

        public void GetAvailableProducts(DeviceType deviceType)
        {
            // Clears the license refresh flag and the current package version string before
            // recording deviceType as the last selected type.
            _platformSupport.RefreshRequiredAfterLicenseChanges = false;

            _platformSupport.CurrentPackageVersionString = null;

            _platformSupport.LastSelectedProductType = deviceType;

            // For example, RECEIVER sets IsReceiverSelected and sends a bundle with deviceType
            // RECEIVER, plus systemInfo if held. Any other value sets the controller flag, but the
            // bundle still carries the value passed in.
            if (deviceType == DeviceType.DEVICE_TYPE_RECEIVER)
            {
                SetSelectedControllerReceiverValues(false);
            }
            else
            {
                SetSelectedControllerReceiverValues(true);
            }
            
            MvxBundle bundle = new MvxBundle();
            bundle.Write("deviceType", deviceType);

            if(_SystemInfo != null)
            {
                bundle.Write("systemInfo", _SystemInfo);
            }

            _mvxNavigationService.Navigate<ProductListFragmentViewModel, MvxBundle>(bundle);

        }

        public void GetAvailableProductsForLastSelectedDeviceType()
        {
            // Any stored type other than receiver, including an unset default, falls back to
            // controller. The call then writes that type back as the last selected one.
            if(_platformSupport.LastSelectedProductType == DeviceType.DEVICE_TYPE_RECEIVER)
            {
                GetAvailableProducts(_platformSupport.LastSelectedProductType);
            }
            else
            {
                GetAvailableProducts(DeviceType.DEVICE_TYPE_CONTROLLER);
            }
        }
        #endregion

        public override void Prepare(MvxBundle parameters)
        {
            // Only overwrites the stored system info when the key is present, so a value already
            // received from a message survives a bundle without it.
            if (parameters.Data.ContainsKey("systemInfo"))
            {
                _SystemInfo = parameters.Read<RentaDexSystemInfo>("systemInfo");
            }
        }
    }
}

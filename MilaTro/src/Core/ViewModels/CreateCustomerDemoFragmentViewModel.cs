/*
 * Drives a screen that offers demo licences for a device that is not licensed for a product.
 * LoadArgumentsFromParentFragment must first fill the product type, name, serial and hardware
 * fields, which the instruction text and both web calls read. The single bound command follows
 * CreateCustomerDemoButtonState: SIGNIN runs sign-in, fetches the list of demo parts and hands it
 * to CreateCustomerDemo, while FINISH closes the screen through the current activity's back
 * action. Each network stage shows a progress dialog while its call runs and reports errors
 * through an alert dialog. Destroying the view logs out of any sign-in that was started and, when
 * online, publishes a message asking for the product list to reload.
 */
using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Android.OS;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models;
using MilaTro.Core.Utils;
using MilaTro.Core.WebServices;
using MilaTro.Core.IxlaDor;
using MvvmCross.Navigation;
using MilaTro.Core.Utils.Interfaces;
using MvvmCross.Platforms.Android;
using MvvmCross.Plugin.Messenger;
using MilaTro.Core.Models.Messages;
using System.Runtime.CompilerServices;
using IxlaDor;

namespace MilaTro.Core.ViewModels
{
    public class CreateCustomerDemoFragmentViewModel : MvxViewModel
    {
        /// <summary>
        /// Gives access to the current Android activity, which the sign-in call needs and whose
        /// back action closes the screen.
        /// </summary>
        private IMvxAndroidCurrentTopActivity topActivity;

        /// <summary>
        /// Created anew by each ValidateWithTIDLogin call, so it is non-null only after one has
        /// run, which is how ViewDestroy decides whether to log out.
        /// </summary>
        private AuthenticationHelper AuthenticationHelper;

        private IMvxMessenger messenger;

        private IMvxNavigationService _navigationService;
        private IPlatformSupport _platformSupport;
        private string productType;
        private string _productName;
        public String _serial;
        private string _hardware;
        private string _divisionRootUrl;
        private ILanguageLocaliser _languageLocaliser;
        /// <summary>
        /// _email and _uniqueId come from the signed-in user and are sent with each demo creation
        /// call; _uniqueId is stored only when the network was reported available.
        /// </summary>
        private String _email;
        private string _uniqueId;
        /// <summary>
        /// Backing field of CreateCustomerDemoButtonState; because it is public, direct writes to
        /// it skip the change notification that the property raises.
        /// </summary>
        public CreateCustomerDemoButtonState _createCustomerDemoButtonState;
        /// <summary>
        /// Parts returned by the parts-list service; cleared after a successful creation whose
        /// reply carries no message.
        /// </summary>
        public List<string> CustomerDemoPartList;
        private String _message;

        public string CreateCustomerDemoInstructions
        {
            get
            {
                // Built on each read from four localised templates, each given _productName as its
                // format argument and separated by \n\r\n\r pairs.
                var text = string.Format(_languageLocaliser.ThisDeviceIsNotLicensedForProduct, _productName) + "\n\r\n\r" +
                string.Format(_languageLocaliser.IfYouExpectThisDeviceToAlreadyBeLicensedForProductContactBrimetoDistributor, _productName) + "\n\r\n\r" +
                string.Format(_languageLocaliser.IfYouWantToInstallADemonstrationVersionOfProduct, _productName) + "\n\r\n\r" +
                string.Format(_languageLocaliser.OnceYouAreSignedInYouCanCreateADemoLicense, _productName);
                // Two product types get one extra paragraph, appended with the same separator.
                if (productType == "brimetoaccess" || productType == "spectraorigin")
                {
                    text += "\n\r\n\r" +
                    _languageLocaliser.AndroidDemoLicensesAreFullyFunctional;
                }
                return text;
            }
        }

        /// <summary>
        /// The message for the button state: the sign-in prompt, else the current message.
        /// </summary>
        public string DemoButtonStateString => CreateCustomerDemoButtonState == CreateCustomerDemoButtonState.SIGNIN ? _languageLocaliser.TIDSignIn : Message;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                // SetProperty raises the change notification only when the new value differs from
                // the stored one.
                SetProperty(ref _message, value);
            }
        }

        public CreateCustomerDemoButtonState CreateCustomerDemoButtonState
        {
            get
            {
                return _createCustomerDemoButtonState;
            }
            set
            {
                SetProperty(ref _createCustomerDemoButtonState, value);
            }
        }

        public CreateCustomerDemoFragmentViewModel(IMvxAndroidCurrentTopActivity topActivity, ILanguageLocaliser languageLocaliser, IMvxMessenger messenger, IMvxNavigationService navigationService, IPlatformSupport platformSupport)
        {
            this.topActivity = topActivity;
            _languageLocaliser = languageLocaliser;
            Message = null;
            _navigationService = navigationService;
            this.messenger = messenger;
            // With the state starting at SIGNIN, the first press of the command runs sign-in.
            CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.SIGNIN;
            _platformSupport = platformSupport;
        }
        /// <summary>
        /// A new command object is built on every read of this property.
        /// </summary>
        public IMvxCommand SignInOrCreateCustomerDemo => new MvxCommand(SigninButtonClicked);

        private void SigninButtonClicked()
        {
            // BLANK and any other state fall to the default branch, so presses while the demo
            // calls are pending do nothing.
            switch (CreateCustomerDemoButtonState)
            {
                case CreateCustomerDemoButtonState.SIGNIN:
                    ValidateWithTIDLogin();
                    break;
                case CreateCustomerDemoButtonState.FINISH:
                    FinishWithSuccessSignIn();
                    break;
                default: break;
            }
        }

        private void FinishWithSuccessSignIn()
        {
            // Resetting before leaving means that, if this view model is shown again, it starts
            // from sign-in rather than closing straight away.
            CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.SIGNIN;
            topActivity.Activity.OnBackPressed();
        }

        /// <summary>
        /// Runs two stages, sign-in and then the parts lookup. Each stage shows a progress dialog
        /// only when the network is reported available; the calls still run, without a dialog, when
        /// it is not.
        /// </summary>
        public async void ValidateWithTIDLogin()
        {
            AuthenticationHelper = new AuthenticationHelper();
            TIMProgressDialogFragmentViewModel progressDialog = null;
            if (_platformSupport.IsNetworkAvailable)
            {
                progressDialog = null;
                progressDialog = new TIMProgressDialogFragmentViewModel();
                var bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);
                // The progress text is set on the dialog's view model after the navigation call
                // returns.
                var result = await _navigationService.Navigate<MvxBundle, bool>(progressDialog, bundle);

                progressDialog.UpdateProgressDialog(_languageLocaliser.SigningIn);
            }
            // Runs whether or not the network check passed.
            WebServiceResult<AuthenticationResult> serviceResult = await AuthenticationHelper.GetAccessTokenAsync(topActivity.Activity);
            if (progressDialog != null)
            {
                progressDialog.DismissProgressDialog();
            }
            // On sign-in failure the state stays SIGNIN, so a later press retries from the start.
            if (serviceResult.Error != null)
            {
                var resultDialog = new TIMAlertDialogFragmentViewModel();

                var callback = await _navigationService.Navigate<AlertDialogTypes, bool>(resultDialog, AlertDialogTypes.DEFAULT_DIALOG);

                resultDialog.SetMessage(serviceResult.Error.Name, serviceResult.Error.Message);
                resultDialog = null;
                return;
            }
            // Reached only when Error is null, and Result and its UserInfo are then read without
            // checks.
            _email = serviceResult.Result.UserInfo.Email;
            if (_platformSupport.IsNetworkAvailable)
            {
                _uniqueId = serviceResult.Result.UserInfo.UniqueId;
                progressDialog = null;
                progressDialog = new TIMProgressDialogFragmentViewModel();
                var bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);
                var result = await _navigationService.Navigate<MvxBundle, bool>(progressDialog, bundle);

                progressDialog.UpdateProgressDialog(_languageLocaliser.GettingListOfLicenses);
            }

            //get data
            GetCustomerDemoPartsListWebService webService = new GetCustomerDemoPartsListWebService();
            // A reply that arrived is expected to carry a non-null Demos list.
            var webServiceResult = await webService.GetCustomerDemoParts(new RestClient(), _serial, productType, _hardware);

            if (progressDialog != null)
            {
                progressDialog.DismissProgressDialog();
            }
            // A missing Result counts as failure and its Error supplies the alert text; the state
            // stays SIGNIN, so the button still signs in.
            if (webServiceResult.Result == null)
            {
                ShowAlertDialog(webServiceResult.Error.Name, webServiceResult.Error.Message);
                return;
            }
            // For example, a list of three parts leads to three creation calls made one after
            // another, while an empty list shows the server's message through Message instead.
            if (webServiceResult.Result.Demos.DemoList.Count > 0)
            {
                CustomerDemoPartList = webServiceResult.Result.Demos.DemoList;
                CreateCustomerDemo(CustomerDemoPartList);
            }
            else
            {
                Message = webServiceResult.Result.Message;
            }
            // BLANK is set after both branches, and SigninButtonClicked ignores it, so the button
            // does nothing until CreateCustomerDemo answers with FINISH, or fails and puts back
            // SIGNIN. CreateCustomerDemo is async void and not awaited, so this line runs before
            // the demo calls finish.
            CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.BLANK;
        }
        /// <summary>
        /// Creates the parts one at a time and stops at the first failure, so any parts after it
        /// are never attempted.
        /// </summary>
        public async void CreateCustomerDemo(List<string> demos)
        {
            TIMProgressDialogFragmentViewModel progressDialog = null;
            if (_platformSupport.IsNetworkAvailable)
            {
                progressDialog = null;
                progressDialog = new TIMProgressDialogFragmentViewModel();
                var bundle = new MvxBundle();
                bundle.Write("isIndeterminate", true);
                var result = await _navigationService.Navigate<MvxBundle, bool>(progressDialog, bundle);

                progressDialog.UpdateProgressDialog(_languageLocaliser.CreatingLicenses);
            }
            CreateCustomerDemoWebService webService = new CreateCustomerDemoWebService();
            WebServiceResult<CreateCustomerDemoResult> demoResult = null;
            foreach (var demo in demos)
            {
                // Each call sends one part together with the serial, product type, hardware and
                // the signed-in user's email and unique id.
                demoResult = await webService.CreateCustomerDemo(new RestClient(), _serial, productType, demo, _hardware, _email, _uniqueId);
                if (demoResult.Error != null)
                    break;
            }
            if (progressDialog != null)
            {
                progressDialog.DismissProgressDialog();
            }

            var resultDialog = new TIMAlertDialogFragmentViewModel();
            var callback = await _navigationService.Navigate<AlertDialogTypes, bool>(resultDialog, AlertDialogTypes.DEFAULT_DIALOG);

            // demoResult holds only the last call's outcome. Success is therefore reported only when
            // every demo in the list was created, or when the list contained nothing but the part
            // that stopped the loop. A null demoResult here would mean the list was empty; the
            // caller only passes a non-empty list.
            if (demoResult.Error == null)
            {
                // A success reply that carries a message shows that text instead, without flagging
                // a refresh or clearing the list.
                if (!string.IsNullOrEmpty(demoResult.Result.Message)) //order has return message
                {
                    resultDialog.SetMessage(_languageLocaliser.CreateDemoLicenses, demoResult.Result.Message);
                }
                else
                {
                    // Flags that a refresh is required after licence changes; this branch is the
                    // only place in this view model that sets it.
                    _platformSupport.RefreshRequiredAfterLicenseChanges = true;
                    resultDialog.SetMessage(_languageLocaliser.CreateDemoLicenses, _languageLocaliser.LicenseCreationSucceeded);
                    CustomerDemoPartList = null;
                }
                // Both success branches move to FINISH, so the next press closes the screen.
                CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.FINISH;

            }
            else
            {
                resultDialog.SetMessage(demoResult.Error.Name, demoResult.Error.Message);
                // Failure puts back SIGNIN, so the next press repeats sign-in and the whole
                // lookup.
                CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.SIGNIN;
            }
        }

        public void LoadArgumentsFromParentFragment(Bundle bundle)
        {
            // Must run before the command is used, because these values feed the instruction text
            // and both web calls; GetString gives null for a missing key.
            productType = bundle.GetString("productType");
            _productName = bundle.GetString("productName");
            _serial = bundle.GetString("serial");
            _hardware = bundle.GetString("hardware");
            // divisionRootUrl is optional and stays null when the key is absent.
            if (bundle.ContainsKey("divisionRootUrl"))
            {
                _divisionRootUrl = bundle.GetString("divisionRootUrl");
            }
        }
        /// <summary>
        /// Being async void, it cannot be awaited, so the caller returns before the alert's message
        /// is set.
        /// </summary>
        public async void ShowAlertDialog(string title, string message)
        {
            var alertDialogFragment = new TIMAlertDialogFragmentViewModel();
            var result = await _navigationService.Navigate<AlertDialogTypes, bool>(alertDialogFragment, AlertDialogTypes.DEFAULT_DIALOG);

            // The title and message are set on the dialog's view model after the navigation call
            // returns.
            alertDialogFragment.SetMessage(title, message);
        }
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Non-null only if ValidateWithTIDLogin ran while this view model was alive.
            if (AuthenticationHelper != null)
            {
                AuthenticationHelper.LogOutFromTID();
            }
            // The reload message is published only when the network is reported available.
            if (_platformSupport.IsNetworkAvailable)
            {
                 messenger.Publish(new ProductListReloadMessage(this));
            }
            // The base call comes last, after the logout and the reload message.
            base.ViewDestroy(viewFinishing);
        }
    }
}

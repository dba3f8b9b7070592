/*
 * Runs the Android home screen: it sets up the toolbar and navigation drawer, asks for phone-state
 * and storage permissions, and once they are settled starts the view model's update check, whose
 * dialog answers come back through HandleResponseFromUpdateDialog. The permission result decides
 * the next step by which permissions were granted and by API level: close the app, show a message,
 * restart the activity, or go on to the update check. An "IsScreenRotated" flag is written to
 * every saved state, so a rebuilt activity skips the update check, while a restart through Finish
 * and StartActivity starts without that flag. The connectivity receiver and the view model
 * subscription made in OnCreate are both released in OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross;
using System;
using System.Linq;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MilaTro.Droid.TIMBroadcastReceiver;
using Brimeto.WebUI;

namespace MilaTro.Droid.Views
{
    /// <summary>
    /// Declaring Locale as a handled configuration change keeps a language switch from recreating
    /// the activity, so OnCreate and its permission and update flow do not run again for it.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Locale)]
    public class HomeView : BaseView
    {
        DrawerLayout _drawerLayout;
        NavigationView _navigationView;
        /// <summary>
        /// True once the activity has been rebuilt from saved state; CheckForAutomaticUpdate reads
        /// it to skip the update check on such rebuilds.
        /// </summary>
        bool isScreenOriented;
        /// <summary>
        /// Request code passed with the permission request made in InitialPermissionRequest.
        /// </summary>
        const int RequestingWritePermission = 1;
        NetworkStatusBroadcastReceiver _networkStatusBroadcastReceiver;

        private HomeViewModel _viewModel
        {
            get => ViewModel as HomeViewModel;
        }

        protected override int LayoutResource => Resource.Layout.activity_hometest;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The bundle is null on a fresh start, so the flag stays false; after a rotation the
            // saved state holds true under this key.
            if (bundle != null)
            {
                if (bundle.ContainsKey("IsScreenRotated"))
                {
                    isScreenOriented = bundle.GetBoolean("IsScreenRotated");
                }
            }

            // Checking the Connectivity
            RegisterNetworkStatusReceiver();


            // Setting the Toolbar
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // With the toolbar installed as action bar, its navigation icon reports
            // Android.Resource.Id.Home to OnOptionsItemSelected.
            SetSupportActionBar(toolbar);

            // Setting the Drawermenu for Navigation
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // The toggle ties the toolbar's navigation icon to the drawer, and the two strings
            // serve as its content descriptions for the open and closed states.
            ActionBarDrawerToggle drawerToggle = new ActionBarDrawerToggle(this, _drawerLayout, toolbar, Resource.String.open_drawer, Resource.String.close_drawer);

            // As drawer listener the toggle's icon follows drawer slides, and SyncState then
            // matches the icon to the drawer's current state.
            _drawerLayout.SetDrawerListener(drawerToggle);
            drawerToggle.SyncState();

            // Setting the NavigationView
            _navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            InitializeNavigationView(_navigationView);

            //Subscribe for the response of the UpdateDialog
            _viewModel.HandleResponseFromUpdateDialog += ResponseFromUpdateDialog;

            // Runs after the view model subscription above, so answers from an update check
            // started here already reach ResponseFromUpdateDialog.
            InitialPermissionRequest();
        }

        /// <summary>
        /// Chooses the permission set by API level: from O on, ReadPhoneState is included unless
        /// IsPrisma is true; M up to O asks for the two storage permissions; below M the array is
        /// null. If HasPermissions reports them held, the update check starts at once; otherwise
        /// the system dialog opens and the flow continues in OnRequestPermissionsResult.
        /// </summary>
        private void InitialPermissionRequest()
        {
            String[] _permissions;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                if (!Mvx.IoCProvider.Resolve<IPlatformSupport>().IsPrisma())
                {
                    _permissions = new[] { Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage };
                }
                else
                {
                    _permissions = new[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage };
                }
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // 23 to 25.
                _permissions = new[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.ReadExternalStorage };
            }
            else
            {
                // < 23 The user granted these permissions during installation, so no need to ask again.
                _permissions = null;
            }

            bool hasPermissions = Mvx.IoCProvider.Resolve<IPlatformSupport>().HasPermissions(_permissions);
            if (!hasPermissions)
            {
                RequestPermissions(_permissions, RequestingWritePermission);
            }
            else
            {
                CheckForAutomaticUpdate();
            }
        }

        /// <summary>
        /// Handles the callback of the permission request and closes the app if not granted
        /// </summary>
        /// <param name="requestCode">The Code to recognise if the callback comes from the right place</param>
        /// <param name="permissions">All the Permissions which are concerned about the popup</param>
        /// <param name="grantResults">The Results if the permissions were granted</param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            bool hasPermissions = true;
            // The index located here is that of ReadPhoneState, the only permission whose refusal
            // closes the app. If it was not part of the request, the index is -1 and this check is
            // skipped.
            int indexReadExternalStorage = Array.FindIndex(permissions, v => v.Equals(Android.Manifest.Permission.ReadPhoneState));

            if (indexReadExternalStorage > -1)
            {
                if (!grantResults[indexReadExternalStorage].Equals(Permission.Granted))
                {
                    hasPermissions = false;
                }
            }

            if (!hasPermissions)
            {
                //when the permissions have not been granted, stop the app
                _viewModel.CloseApplication();
                return;
            }
            else if (!CheckIfFilePermissionsGranted(permissions, grantResults))
            {
                //the app can run without file access, because there is no need for file access at this point (UI only)
                if (Build.VERSION.SdkInt < BuildVersionCodes.N && ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage))
                {
                    Finish();
                    StartActivity(Intent);
                }
                else
                {
                    _viewModel.GrantPermissionMSG();
                }

                return;
            }

            // With everything granted, N and later go straight to the update check, while older
            // versions restart the activity; the new instance has no saved state, so its own flow
            // reaches the update check.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                CheckForAutomaticUpdate();
            }
            else
            {
                Finish();
                StartActivity(Intent);
            }
        }

        /// <summary>
        ///  Find out if two sorts of file permissions are granted to determine if an update should be processed
        /// </summary>
        /// <param name="permissions"> Handing over of permissions </param>
        /// <param name="grantResults">  To check if the permissions are granted</param>
        /// <returns>The decision if they didn't and the update can't start</returns>
        private bool CheckIfFilePermissionsGranted(string[] permissions, Permission[] grantResults)
        {
            int indexWriteExternalStorage = Array.FindIndex(permissions, v => v.Equals(Android.Manifest.Permission.WriteExternalStorage));
            int indexReadExternalStorage = Array.FindIndex(permissions, v => v.Equals(Android.Manifest.Permission.ReadExternalStorage));

            if (indexWriteExternalStorage < 0 || indexReadExternalStorage < 0)
                return false;

            bool writeExternalStorage = grantResults[indexWriteExternalStorage].Equals(Permission.Granted);
            bool readExternalStorage = grantResults[indexReadExternalStorage].Equals(Permission.Granted);

            return writeExternalStorage && readExternalStorage;
        }

        /// <summary>
        /// Skipped after a configuration rebuild, so the check runs once per fresh start; restarts
        /// through Finish and StartActivity carry no flag and check again.
        /// </summary>
        private void CheckForAutomaticUpdate()
        {
            if (!isScreenOriented)
            {
                _viewModel.CheckForUpdates();
            }
        }

        /// <summary>
        /// Solely intended to subscribe to the event
        /// </summary>
        /// <param name="message"> The state the AlertBox returned</param>
        private void ResponseFromUpdateDialog(AlertBoxReturnMessageState message)
        {
            HomeViewModel currentViewModel = ViewModel as HomeViewModel;

            switch (message)
            {
                case AlertBoxReturnMessageState.CLOSE_APPLICATION:
                    Finish(); return;

                case AlertBoxReturnMessageState.DOWNLOAD_LATEST_PRODUCTION_VERSION:
                case AlertBoxReturnMessageState.DOWNLOAD_LATEST_LICENSED_VERSION:
                    // Both download answers are passed on unchanged, so the view model receives
                    // which of the two versions was chosen.
                    currentViewModel.UpdateApp(message); return;

                case AlertBoxReturnMessageState.CONTINUE_APPLICATION:
                    // Continuing, including after a failed root check, goes on without the update:
                    // the product list opens.
                    currentViewModel.DisposePlatformSupportEvents(); return;

                case AlertBoxReturnMessageState.CHECK_FOR_UPDATE:
                    currentViewModel.CheckForUpdates(); return;

                case AlertBoxReturnMessageState.CHECK_AND_REQUEST_PERMISSIONS:
                    // Re-enters the permission flow, which leads to the update check again once
                    // the permissions are held.
                    InitialPermissionRequest(); return;

                case AlertBoxReturnMessageState.CONTINUE_BYPASSING_FAILED_ROOTCHECK:
                    // Takes the same action as CONTINUE_APPLICATION.
                    currentViewModel.DisposePlatformSupportEvents(); return;

                case AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE:
                    currentViewModel.ActivateEntitlementsFromDownloadLicense(); return;

                // Do nothing in these cases. Bug 27465 : TIM - Missing localized text for license download message box
                case AlertBoxReturnMessageState.DO_NOTHING:
                case AlertBoxReturnMessageState.CANCEL_ACTIVATION:
                case AlertBoxReturnMessageState.DOWNLOAD_PACKAGE_VERSION_OF_TIM:
                case AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS:
                case AlertBoxReturnMessageState.CONTINUE_WITH_PREINSTALL_WARNINGS_AND_INSTALLS:
                case AlertBoxReturnMessageState.DELETE_DEMO_AND_INSTALL_LICENSE:
                default:
                    break;
            }
        }

        private void RegisterNetworkStatusReceiver()
        {

            _networkStatusBroadcastReceiver = new NetworkStatusBroadcastReceiver();
            // The handler is attached before registration, so no broadcast reaches the receiver
            // before it has a subscriber.
            _networkStatusBroadcastReceiver.ConnectionStatusChanged += NetworkStatusBroadcastReceiverConnectionStatusChanged;
            // The receiver is registered on the application context, so it is not tied to this
            // activity's lifetime. It is unregistered again in OnDestroy.
            Application.Context.RegisterReceiver(_networkStatusBroadcastReceiver, new IntentFilter(ConnectivityManager.ConnectivityAction));
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // The value written is always true, so any rebuild from saved state, such as after a
            // rotation, sets isScreenOriented and suppresses the next update check.
            outState.PutBoolean("IsScreenRotated", true);
        }

        /// <summary>
        /// Repeats the read that OnCreate already did from the same bundle, so by the time this
        /// runs the flag is already set.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            if (savedInstanceState != null)
            {
                if (savedInstanceState.ContainsKey("IsScreenRotated"))
                {
                    isScreenOriented = savedInstanceState.GetBoolean("IsScreenRotated");
                }
            }
        }

        /// <summary>
        /// Acts only when the device has no connected network: CheckAndStartServices is called
        /// then, and a short toast appears when it returns true.
        /// </summary>
        private void NetworkStatusBroadcastReceiverConnectionStatusChanged(object sender, EventArgs e)
        {
            if (!IsOnline())
            {
                if (_viewModel.CheckAndStartServices())
                    Toast.MakeText(this, Application.Context.Resources.GetString(Resource.String.installationServiceAccessStarted), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The external licenses entry is hidden only for the Debranded flavour, while the serial
        /// number entry is hidden for every flavour. The null-conditional calls leave the menu
        /// unchanged when an item is not found.
        /// </summary>
        private void InitializeNavigationView(NavigationView navigationView)
        {
            if (Mvx.IoCProvider.Resolve<IPlatformSupport>().CurrentIMFlavour == Brand.Debranded)
            {
                var menu = navigationView.Menu;
                IMenuItem externalAppLicensesMenuItem = menu?.FindItem(Resource.Id.nav_brimetoExternalAppLicenses);
                externalAppLicensesMenuItem?.SetVisible(false);
            }
            var menu1 = navigationView.Menu;
            IMenuItem serialNumberMenuItem = menu1?.FindItem(Resource.Id.nav_serialNumber);
            serialNumberMenuItem?.SetVisible(false);
            navigationView.NavigationItemSelected += NavigationViewNavigationItemSelected;
        }

        /// <summary>
        /// Marks the tapped item and closes the drawer before acting. Refresh finishes and restarts
        /// this activity, so the new instance has no saved state and runs the permission and update
        /// flow again; serial number and unknown ids do nothing.
        /// </summary>
        private void NavigationViewNavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            e.MenuItem.SetChecked(true);
            _drawerLayout.CloseDrawers();

            switch (e.MenuItem.ItemId)
            {
                case Resource.Id.nav_installFiles:
                    _viewModel.NavigateToInstallFiles();
                    break;

                case Resource.Id.nav_brimetoExternalAppLicenses:
                    // The URL string from ILanguageLocaliser is parsed and opened by whichever app
                    // handles ACTION_VIEW for it.
                    Android.Net.Uri externalAppLicensesUri = Android.Net.Uri.Parse(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetExternalAppLicensesUrl());
                    Intent browserIntent = new Intent(Intent.ActionView, externalAppLicensesUri);
                    StartActivity(browserIntent);
                    break;

                case Resource.Id.nav_refresh:
                    Finish();
                    StartActivity(Intent);
                    break;

                case Resource.Id.nav_brimetoSettings:
                    _viewModel.NavigateToSettings();
                    break;

                case Resource.Id.nav_serialNumber:
                default:
                    break;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's navigation icon opens the drawer from the start edge, and the
                // event is reported as handled.
                case Android.Resource.Id.Home:
                    _drawerLayout.OpenDrawer(GravityCompat.Start);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Undoes both subscriptions made in OnCreate before the base cleanup; the null check and
        /// the reset prevent a second unregister attempt.
        /// </summary>
        protected override void OnDestroy()
        {
            _viewModel.HandleResponseFromUpdateDialog -= ResponseFromUpdateDialog;
            if (_networkStatusBroadcastReceiver != null)
            {
                _networkStatusBroadcastReceiver.ConnectionStatusChanged -= NetworkStatusBroadcastReceiverConnectionStatusChanged;
                Application.Context.UnregisterReceiver(_networkStatusBroadcastReceiver);
                _networkStatusBroadcastReceiver = null;
            }
            base.OnDestroy();
        }

        private bool IsOnline()
        {
            // ActiveNetworkInfo is null when there is no default network, which counts as offline.
            var cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            var activeNetwork = cm.ActiveNetworkInfo;
            return activeNetwork != null && activeNetwork.IsConnected;
        }

        /// <summary>
        /// Request codes below 1000 go to WebUIHelper and all others to the base class; e.g. code 5
        /// goes to WebUIHelper, 1000 to the base.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // 1st scenario: WebUI request
            if (requestCode < 1000)
            {
                WebUIHelper.SetResult(requestCode, resultCode, data);
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }
    }
}

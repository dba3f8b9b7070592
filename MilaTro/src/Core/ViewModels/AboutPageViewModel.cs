/*
 * Backs an about dialog by exposing the device serial number and the installed package's version
 * name, and by turning four UI commands into calls on Action callbacks that the view assigns. A
 * command whose callback is still null does nothing. Each command getter builds a new MvxCommand
 * on every read, and the property values are fetched from the injected services on every read
 * rather than stored.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using MvvmCross.Commands;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.ViewModels
{
    public class AboutPageViewModel : MvxViewModel
    {
        IMvxNavigationService mvxNavigationService;
        IPlatformSupport platformSupport;
        IPackageManager packageManager;

        public AboutPageViewModel(IMvxNavigationService navigationService, IPlatformSupport platformSupport, IPackageManager packageManager)
        {
            mvxNavigationService = navigationService;
            this.packageManager = packageManager;
            this.platformSupport = platformSupport;
        }

        public String SerialNumber
        {
            get { return this.platformSupport.SerialNumber; }
        }

        public String Version
        {
            get
            {
                // The version name is looked up by the platform's own package name each time
                // Version is read, so it always reflects the package manager's current answer.
                String version = this.packageManager.GetPackageVersionName(this.platformSupport.PackageName);
                return version;
            }
        }

        public IMvxCommand OkCommand
        {
            get
            {
                return new MvxCommand(() => this.OnOkClicked());
            }
        }

        public IMvxCommand ShareLogFile
        {
            get
            {
                return new MvxCommand(() => this.OnShareLogFileClicked());
            }
        }

        public IMvxCommand CopyToClipBoardCommand
        {
            get
            {
                return new MvxCommand(() => this.OnCopyToClipBoard());
            }
        }

        public IMvxCommand OpenLogFile
        {
            get
            {
                return new MvxCommand(() => this.OnOpenLogFileClicked());
            }
        }

        /// <summary>
        /// These callbacks are the view's hooks for platform work (intents, clipboard, closing).
        /// The view must assign them before the matching command is used, or the command is
        /// silently ignored.
        /// </summary>
        public Action LaunchShareLogFileIntent;

        public Action<String> CopyToClipBoard;

        public Action LaunchOpenLogFileIntent;

        public Action CloseAboutDialog;

        private void OnCopyToClipBoard()
        {
            if(this.CopyToClipBoard != null)
            {
                // The serial number is read fresh from platformSupport here, so it matches what
                // SerialNumber shows.
                this.CopyToClipBoard(this.platformSupport.SerialNumber);
            }
        }

        private void OnCloseAboutDialog()
        {
            if(this.CloseAboutDialog == null)
            {
                return;
            }
            this.CloseAboutDialog();
        }

        private void OnOkClicked()
        {
            // OK only closes the dialog through the CloseAboutDialog callback and changes no other
            // state.
            this.OnCloseAboutDialog();
        }

        private void OnShareLogFileClicked()
        {
            if(this.LaunchShareLogFileIntent == null)
            {
                return;
            }
            this.LaunchShareLogFileIntent();
        }

        private void OnOpenLogFileClicked()
        {
            if(this.LaunchOpenLogFileIntent == null)
            {
                return;
            }
            this.LaunchOpenLogFileIntent();
        }
    }
}

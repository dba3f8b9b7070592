/*
 * Shows the licence agreement dialog and reports the user's choice to the rest of the app through
 * the messenger. Declining and accepting each publish an AlertDialogResponseMessage, the type
 * ProductListFragmentViewModel subscribes to and passes on through its
 * HandleResponseFromAlertDialog callback. The view sets CloseDialog, and both commands call it
 * after publishing.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.ViewModels
{
    public class EULADialogFragmentViewModel : MvxViewModel
    {
        private readonly IMvxMessenger mvxMessenger;
        private readonly IPlatformSupport mPlatformSupport;

        public IMvxCommand AcceptCommand
        {
            get
            {
                return new MvxCommand(DoAccept);
            }
        }

        public IMvxCommand DeclineCommand
        {
            get
            {
                return new MvxCommand(DoDecline);
            }
        }

        /// <summary>
        /// Set by the view so the view model can close its own dialog. Decline checks it for null
        /// before calling it.
        /// </summary>
        public Action CloseDialog;

        public EULADialogFragmentViewModel(IPlatformSupport platformSupport, IMvxMessenger messenger)
        {
            mPlatformSupport = platformSupport;
            mvxMessenger = messenger;
        }

        // Private Methods //

        // Decline BrimetoEULA
        private void DoDecline()
        {
            // Decline only publishes a request to close the app. It does not change WasEulaShown.
            mvxMessenger.Publish(new AlertDialogResponseMessage(AlertBoxReturnMessageState.CLOSE_APPLICATION));
            CloseDialog?.Invoke();
        }

        // Accept BrimetoEULA
        private void DoAccept()
        {
            // The accepted state goes into platform support before the update check is published,
            // so it is already recorded when a subscriber reacts.
            mPlatformSupport.WasEulaShown = true;

            // Check for updates if the user accepted the EULA.
            mvxMessenger.Publish(new AlertDialogResponseMessage(AlertBoxReturnMessageState.CHECK_FOR_UPDATE));

            // Close the EULA Window
            CloseDialog.Invoke();
        }
    }
}

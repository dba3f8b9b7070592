/*
 * Shows a non-cancelable alert whose title, message and buttons come from the view model, and
 * reports the user's choice back through PublishResponse. OnCreateDialog builds the dialog, picks
 * the OK button's response and whether a Cancel button exists from the view model's dialog type,
 * and subscribes SetMessage to the view model's SetTitleAndMessage event so the text can change
 * while it is shown. The fragment is retained across configuration changes. OnSaveInstanceState
 * writes a flag so a rebuilt dialog skips the completion signal, and OnDestroyView removes the
 * event subscription and stops the retained dialog from reporting a dismiss.
 */
using Android.OS;
using MvvmCross.Droid.Support.V4;
using System;
using Android.App;
using MilaTro.Core.ViewModels;
using MilaTro.Core.Models.Enums;
using MvvmCross;
using MilaTro.Core.Utils.Interfaces;
using Android.Content;

namespace MilaTro.Droid.Views.DialogFragment
{
    public class TIMAlertDialogFragment : MvxDialogFragment<TIMAlertDialogFragmentViewModel>
    {
        AlertDialog alertDialog;
        /// <summary>
        /// True only when the dialog is being rebuilt from a saved bundle, for example after
        /// rotation.
        /// </summary>
        private bool _isSreenRotated;

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (savedInstanceState != null)
            {
                // The key exists only if OnSaveInstanceState ran earlier, so on first creation the
                // flag stays false.
                if (savedInstanceState.ContainsKey("isSreenRotated"))
                {
                    _isSreenRotated = savedInstanceState.GetBoolean("isSreenRotated");
                }
            }

            // The base dialog is created but not returned; the AlertDialog built below is returned
            // in its place.
            var result = base.OnCreateDialog(savedInstanceState);

            var viewModel = ViewModel;

            // Every dialog type gets the negative button, which carries the OK text; its handler
            // turns the dialog type into the response to publish.
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity)
                .SetTitle(viewModel._title)
                .SetMessage(viewModel._message)
                .SetNegativeButton(Android.App.Application.Context.Resources.GetString(Resource.String.alert_button_ok), new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    alertDialog.Dismiss();

                    // For example, a PRODUCTION_VERSION_AVAILABLE_DIALOG publishes
                    // DOWNLOAD_LATEST_PRODUCTION_VERSION here. A type not listed closes the alert
                    // without publishing anything.
                    switch (viewModel._dialogtype)
                    {
                        case AlertDialogTypes.PRODUCTION_VERSION_AVAILABLE_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.DOWNLOAD_LATEST_PRODUCTION_VERSION);
                            break;
                        case AlertDialogTypes.LICENSED_VERSION_AVAILABLE_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.DOWNLOAD_LATEST_LICENSED_VERSION);
                            break;
                        case AlertDialogTypes.PACKAGE_VERSION_OF_TIM_AVAILABLE_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.DOWNLOAD_PACKAGE_VERSION_OF_TIM);
                            break;
                        case AlertDialogTypes.ACTIVATE_ENTITLEMENTS_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS);
                            break;
                        case AlertDialogTypes.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE);
                            break;
                        case AlertDialogTypes.ROOTED_DEVICE_EXIT_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.CLOSE_APPLICATION);
                            break;
                        case AlertDialogTypes.ROOTED_DEVICE_CONTINUE_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.CONTINUE_BYPASSING_FAILED_ROOTCHECK);
                            break;
                        case AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG:
                        // Both pre-install warning variants give the same OK response; they differ
                        // only in whether the switch below adds a Cancel button.
                        case AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG_WITH_CANCEL:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.CONTINUE_WITH_PREINSTALL_WARNINGS_AND_INSTALLS);
                            break;
                        case AlertDialogTypes.PREINSTALL_DELETE_DEMO_WITH_CANCEL:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.DELETE_DEMO_AND_INSTALL_LICENSE);
                            break;
                        case AlertDialogTypes.PERMISSIONS_REQUIRED_DIALOG:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.CHECK_AND_REQUEST_PERMISSIONS);
                            break;
                        case AlertDialogTypes.REQUEST_ALL_FILES_ACCESS_PERMISSION:
                            viewModel.PublishResponse(AlertBoxReturnMessageState.CONTINUE_REQUEST_ALL_FILES_ACCESS_PERMISSION);
                            break;
                    }
                }));

            AlertDialogTypes alertDialogTypes = viewModel._dialogtype;

            // A Cancel button is added only for the listed types, so the other types, such as the
            // two rooted-device dialogs, show OK alone. What Cancel publishes depends on the type:
            // the production update and permissions dialogs close the application, and the
            // licensed update dialog continues it.
            switch (alertDialogTypes)
            {
                case AlertDialogTypes.PRODUCTION_VERSION_AVAILABLE_DIALOG:
                case AlertDialogTypes.PERMISSIONS_REQUIRED_DIALOG:
                    builder.SetNeutralButton(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().SoftkeyCancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        alertDialog.Dismiss();
                        viewModel.PublishResponse(AlertBoxReturnMessageState.CLOSE_APPLICATION);
                    }));
                    break;
                case AlertDialogTypes.LICENSED_VERSION_AVAILABLE_DIALOG:
                    builder.SetNeutralButton(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().SoftkeyCancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        alertDialog.Dismiss();
                        viewModel.PublishResponse(AlertBoxReturnMessageState.CONTINUE_APPLICATION);
                    }));
                    break;
                case AlertDialogTypes.PACKAGE_VERSION_OF_TIM_AVAILABLE_DIALOG:
                case AlertDialogTypes.PREINSTALL_WARNING_MESSAGE_DIALOG_WITH_CANCEL:
                case AlertDialogTypes.PREINSTALL_DELETE_DEMO_WITH_CANCEL:
                // Cancel on these types publishes DO_NOTHING, unlike the types above, which close
                // the application, continue it or cancel activation.
                case AlertDialogTypes.REQUEST_ALL_FILES_ACCESS_PERMISSION:
                    builder.SetNeutralButton(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().SoftkeyCancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        alertDialog.Dismiss();
                        viewModel.PublishResponse(AlertBoxReturnMessageState.DO_NOTHING);
                    }));
                    break;
                case AlertDialogTypes.ACTIVATE_ENTITLEMENTS_DIALOG:
                case AlertDialogTypes.ACTIVATE_ENTITLEMENTS_FROM_DOWNLOAD_LICENSE_DIALOG:
                    builder.SetNeutralButton(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().SoftkeyCancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        alertDialog.Dismiss();
                        viewModel.PublishResponse(AlertBoxReturnMessageState.CANCEL_ACTIVATION);
                    }));
                    break;
            }

            // The button handlers read this field only when clicked, and by then it holds the
            // created dialog.
            alertDialog = builder.Create();

            // Back presses and taps outside cannot close the alert, so the user has to press one
            // of its buttons.
            alertDialog.SetCancelable(false);
            alertDialog.SetCanceledOnTouchOutside(false);

            if (!_isSreenRotated)
            {
                // Completion is signalled only on first creation; a rebuild after rotation does
                // not signal it again.
                viewModel.CloseCompletionSource.SetResult(true);
            }

            // Lets the view model replace the title and message while the alert is open.
            // OnDestroyView removes the handler, so each recreation holds only one subscription.
            viewModel.SetTitleAndMessage += SetMessage;

            // Keeps this fragment instance, and with it the view model, across configuration
            // changes.
            RetainInstance = true;
            this.Cancelable = false;

            return alertDialog;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Always written as true, so OnCreateDialog treats any rebuild from this bundle as a
            // rotation.
            outState.PutBoolean("isSreenRotated", true);
        }

        public override void OnStart()
        {
            // Shows the alert only if it is not already visible, for example when a retained
            // instance starts again.
            if (!alertDialog.IsShowing)
            {
                alertDialog.Show();
            }

            base.OnStart();
        }

        public void SetMessage(string title, string message)
        {
            alertDialog.SetTitle(title);
            alertDialog.SetMessage(message);
        }

        public override void OnDestroyView()
        {
            if (Dialog != null)
            {
                if (RetainInstance)
                {
                    // Clearing the dismiss message keeps the retained dialog, torn down with the
                    // view on a configuration change, from sending a dismiss that would close the
                    // fragment.
                    Dialog.SetDismissMessage(null);
                }
            }

            var dialogFragment = ViewModel;
            // Removes the handler added in OnCreateDialog.
            dialogFragment.SetTitleAndMessage -= SetMessage;

            base.OnDestroyView();
        }
    }
}

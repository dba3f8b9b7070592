/*
 * Shows a non-cancelable horizontal progress dialog driven by its view model's events.
 * OnCreateDialog builds the ProgressDialog and subscribes to the view model's update, hide and
 * dismiss events. OnCreateView then adds a custom title with a percentage label for determinate
 * progress and pushes the initial message. The fragment is retained across configuration changes:
 * OnSaveInstanceState marks a rebuild so completion is signalled only once, and OnDestroyView
 * removes the event handlers.
 */
using Android.OS;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using System;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using MilaTro.Core.ViewModels;
using MvvmCross;
using MilaTro.Core.Utils.Interfaces;
using Android.Content;

namespace MilaTro.Droid.Views.DialogFragment
{
    public class TIMProgressDialogFragment : MvxDialogFragment<TIMProgressDialogFragmentViewModel>
    {
        ProgressDialog progressDialog;
        private bool _isScreenRotated;
        /// <summary>
        /// Set only for determinate dialogs, in OnCreateView; the two-argument UpdateProgress
        /// writes to it.
        /// </summary>
        private TextView progressPercentage;

        /// <summary>
        /// Activation constructor that Xamarin.Android uses when it wraps an existing Java
        /// instance.
        /// </summary>
        protected TIMProgressDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TIMProgressDialogFragment()
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (savedInstanceState != null)
            {
                if (savedInstanceState.ContainsKey("_isScreenRotated"))
                {
                    _isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
                }
            }

            // The base dialog is discarded, and the ProgressDialog built below is returned
            // instead.
            var dialog = base.OnCreateDialog(savedInstanceState);

            var viewModel = ViewModel;

            progressDialog = new ProgressDialog(Activity);
            progressDialog.Indeterminate = viewModel._isIndeterminate;
            progressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            progressDialog.SetCancelable(false);
            progressDialog.SetCanceledOnTouchOutside(false);

            viewModel.UpdateProgress += UpdateProgress;
            viewModel.HideProgress += HideProgress;
            viewModel.DismissProgress += DismissProgress;
            // Subscribes the same method name as UpdateProgress above; the event's delegate type
            // decides which overload is bound.
            viewModel.UpdateDeterminateProgress += UpdateProgress;

            if (!viewModel._isIndeterminate)
            {
                // Progress runs on a 0 to 100 scale, so values act as percentages.
                progressDialog.Max = 100;

                if (viewModel._isDownload)
                {
                    // Only determinate download dialogs get a Cancel button. It runs the view
                    // model's CancellableAction if one is set and otherwise does nothing.
                    progressDialog.SetButton(Mvx.IoCProvider.Resolve<ILanguageLocaliser>().SoftkeyCancel, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        var cancelAction = viewModel.CancellableAction;

                        if (null != cancelAction)
                        {
                            cancelAction();
                        }
                    }));
                }
            }

            // Clearing both formats hides the built-in count and percent text, because the custom
            // title shows the percentage instead.
            progressDialog.SetProgressNumberFormat(null);
            progressDialog.SetProgressPercentFormat(null);

            if (!_isScreenRotated)
            {
                // Completion is signalled only on first creation, not on a rebuild after rotation.
                viewModel.CloseCompletionSource.SetResult(true);
            }

            RetainInstance = true;
            Cancelable = false;

            return progressDialog;
        }

        /// <summary>
        /// Sets the initial text: the message with progress when the dialog is determinate and a
        /// progress value exists, the message alone otherwise, and an empty message when none is
        /// set.
        /// </summary>
        private void CreateDialog()
        {
            var viewModel = ViewModel;
            var message = viewModel._message;

            if (null != message && viewModel._progress != null && !viewModel._isIndeterminate)
            {
                UpdateProgress(message, viewModel._progress);
            }
            else if (null != message)
            {
                UpdateProgress(message);
            }
            else
            {
                UpdateProgress("");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = default(View);

            if (!ViewModel._isIndeterminate)
            {
                // The title is inflated only for determinate progress, so progressPercentage is
                // assigned only in that case.
                view = inflater.Inflate(Resource.Layout.progress_dialog_title, null);
                progressPercentage = view.FindViewById<TextView>(Resource.Id.progress_percentage);
                progressDialog.SetCustomTitle(view);
            }

            // Depends on OnCreateDialog having already assigned progressDialog.
            CreateDialog();

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();

            if (!progressDialog.IsShowing)
            {
                progressDialog.Show();
            }
        }

        public void UpdateProgress(string message)
        {
            var spannableMessage = new SpannableString(message);
            // The size span keeps the text at its normal size, and the colour span tints the whole
            // message RGB (0, 95, 158).
            spannableMessage.SetSpan(new Android.Text.Style.RelativeSizeSpan(1f), 0,
                spannableMessage.Length(), 0);
            spannableMessage.SetSpan(new Android.Text.Style.ForegroundColorSpan(new Color(0, 95, 158)), 0,
                spannableMessage.Length(), 0);

            progressDialog.SetMessage(spannableMessage);
        }

        public void UpdateProgress(string message, int? progress)
        {
            var spannableMessage = new SpannableString(message);
            spannableMessage.SetSpan(new Android.Text.Style.RelativeSizeSpan(1f), 0,
                spannableMessage.Length(), 0);
            spannableMessage.SetSpan(new Android.Text.Style.ForegroundColorSpan(new Color(0, 95, 158)), 0,
                spannableMessage.Length(), 0);

            progressDialog.SetMessage(spannableMessage);
            // progress must have a value here. For example, 42 sets the bar to 42 of 100 and the
            // label to "42%".
            progressDialog.Progress = progress.Value;

            progressPercentage.Text = string.Format("{0}%", progress);
            progressPercentage.Gravity = GravityFlags.Center;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Always written as true, so any rebuild from this bundle counts as a rotation.
            outState.PutBoolean("_isScreenRotated", true);
        }

        public void HideProgress()
        {
            // Hides the window without dismissing it, so the fragment and its subscriptions stay
            // in place.
            progressDialog.Hide();
        }

        public void DismissProgress()
        {
            if (Dialog != null)
            {
                // DismissAllowingStateLoss lets the dismiss go through even after the activity has
                // saved its state.
                DismissAllowingStateLoss();
            }
        }

        public override void OnDestroyView()
        {
            if (Dialog != null)
            {
                if (RetainInstance)
                {
                    // Stops the retained dialog, torn down with the view on a configuration
                    // change, from sending a dismiss back to the fragment.
                    Dialog.SetDismissMessage(null);
                }
            }

            var dialogFragment = ViewModel;
            // Removes each handler added in OnCreateDialog, so a recreated fragment does not leave
            // duplicate subscriptions behind.
            dialogFragment.UpdateProgress -= UpdateProgress;
            dialogFragment.HideProgress -= HideProgress;
            dialogFragment.DismissProgress -= DismissProgress;
            dialogFragment.UpdateDeterminateProgress -= UpdateProgress;

            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}

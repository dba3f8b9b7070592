/*
 * Shows the licence agreement in a dialog: OnCreateView inflates a bound layout and loads one of
 * two bundled HTML pages into its WebView, and the dialog closes itself when the view model raises
 * CloseDialog. The CloseDialog subscription made in OnCreateView is removed in OnDestroyView, so
 * the two must stay paired or each new view adds another handler.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MvvmCross;

namespace MilaTro.Droid.Views.DialogFragment
{
	/// <summary>
	/// Dialog that shows the licence agreement page from app assets, choosing the Chinese page when
	/// the device requires the Chinese agreement.
	/// </summary>
	public class EULADialogFragmentView : MvxDialogFragment<EULADialogFragmentViewModel>
	{
        public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The matching unsubscribe in OnDestroyView builds a new delegate, which still removes
            // this one because delegates compare equal by target and method.
            ViewModel.CloseDialog += new Action(ClosedWindow);

            var v = this.BindingInflate(Resource.Layout.EULADialogFragment, null);

            // OnDestroyView checks this flag to decide whether to clear the dismiss message.
            base.RetainInstance = true;

            WebView webView = v.FindViewById<WebView>(Resource.Id.webViewEULA);

            if (Mvx.IoCProvider.Resolve<IPlatformSupport>().RequiresChineseEULA)
            {
                webView.LoadUrl("file:///android_asset/End_User_license_Agreement_Chn.html");
            }
            else
            {
                webView.LoadUrl("file:///android_asset/End_User_license_Agreement.html");
            }

            return v;

        }

        private void ClosedWindow()
        {
            // Dialog can be null when the fragment is not showing as a dialog, so the close
            // request is ignored in that case.
            if (this.Dialog != null)
            {
                this.Dialog.Dismiss();
            }
        }

		public override void OnDestroyView()
		{
            if ((this.Dialog != null) && this.RetainInstance)
            {
                // For a retained instance, clearing the dismiss message stops view teardown from
                // sending the dialog's dismissal callback.
                this.Dialog.SetDismissMessage(null);
            }
            ViewModel.CloseDialog -= new Action(ClosedWindow);
			base.OnDestroyView();
		}

        public override void OnStart()
        {
            base.OnStart();

            var d = this.Dialog;
            if (d != null)
            {
                d.Window.SetLayout(-1, -2); 
				//-1 means full width, -2 means to wrap content
            }
        }
	}
}

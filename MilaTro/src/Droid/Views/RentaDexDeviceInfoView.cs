/*
 * Shows device information for its view model. It gives the base view its layout, turns on the Up
 * arrow and closes itself when any menu item is chosen.
 */
namespace MilaTro.Droid.Views {
	[global::Android.App.ActivityAttribute (ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Locale)]
	[global::MvvmCross.ViewModels.MvxViewForAttribute (typeof (global::MilaTro.Core.ViewModels.RentaDexDeviceInfoViewModel))]
	public class RentaDexDeviceInfoView : global::MilaTro.Droid.Views.BaseView {
		protected override int LayoutResource {
			get {
				return Resource.Layout.RentaDexDeviceInformationView;
			}
		}

		protected override void OnCreate (global::Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);

			this.SupportActionBar.SetDisplayHomeAsUpEnabled (true);
		}

		/// <summary>
		/// Every item, including the Up arrow, closes the menu and finishes the activity; returning
		/// true marks it handled.
		/// </summary>
		public override bool OnOptionsItemSelected (global::Android.Views.IMenuItem item)
		{
			CloseOptionsMenu ();
			Finish ();
			return true;
		}
	}
}

[global::Android.Runtime.Register ("milaTro.droid.views.Version_and_Package_list_View")]
[global::MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation (typeof (global::MilaTro.Core.ViewModels.HomeViewModel), global::MilaTro.Droid.Resource.Id.content_frame, AddToBackStack = true)]
internal class AvailableVersionsFragment : global::MilaTro.Droid.Views.Fragments.BaseFragment<global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel> {

	global::Android.Widget.ImageView mRefreshButton;
	bool isScreenRotated;

	public AvailableVersionsFragment ()
		: base ()
	{
	}

	public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater p0, global::Android.Views.ViewGroup p1, global::Android.OS.Bundle p2)
	{
		var view = base.OnCreateView (p0, p1, p2);
	
		// The flag is only restored from saved state; when set, OnViewCreated skips
		// StartDataServices so a rotation does not reload data.
		if (p2 != null)
			if (p2.ContainsKey ("_isScreenRotated"))
				isScreenRotated = p2.GetBoolean ("_isScreenRotated");

		// Falls back to resolving the view model directly when none was supplied, because the
		// handlers below dereference it.
		if (ViewModel == null)
			ViewModel = MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>().LoadViewModel(new MvvmCross.ViewModels.MvxViewModelRequest(typeof(global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel)), null) as global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel;
		
		var availableProductVersionsObj = this.ViewModel;
		availableProductVersionsObj.ShowDeviceInfoPage -= ShowDeviceInfo;
		availableProductVersionsObj.LoadReleaseNotesPage -= OpenReleaseNotes;
		availableProductVersionsObj.ShowDeviceInfoPage += ShowDeviceInfo;
		availableProductVersionsObj.LoadReleaseNotesPage += OpenReleaseNotes;
		
		// The view from base.OnCreateView is unused; this inflated layout is the one returned and
		// searched for the refresh button.
		var view1 = this.BindingInflate(global::MilaTro.Droid.Resource.Layout.VersionAndProductPackageListView, null);
		
		mRefreshButton = view1.FindViewById<global::Android.Widget.ImageView>(global::MilaTro.Droid.Resource.Id.refresh_toolbar_button);
		
		if (mRefreshButton != null)
		{
			// Hidden from the start so it only appears once ShowDeviceInfo runs.
			mRefreshButton.Visibility = global::Android.Views.ViewStates.Gone;
		}

		// Keeps this instance and its subscriptions across configuration changes, matching the
		// unsubscribe in OnDestroy.
		RetainInstance = true;
		return view1;
	}

	public void ShowDeviceInfo()
	{
		if (mRefreshButton != null) {
			mRefreshButton.Visibility = global::Android.Views.ViewStates.Visible;
		}
	}

	/// <summary>
	/// The link must be a URI that some installed app can open with ActionView, otherwise
	/// StartActivity throws.
	/// </summary>
	public void OpenReleaseNotes(string link)
	{
		Android.Net.Uri uri = Android.Net.Uri.Parse(link);
		Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
		StartActivity(intent);
	}

	public override void OnViewCreated (global::Android.Views.View p0, global::Android.OS.Bundle p1)
	{
		base.OnViewCreated (p0, p1);
		var model = this.ViewModel;

		if (isScreenRotated != true) 
		{
			model.StartDataServices ();
		}
	}

	public override void OnDestroy ()
	{
		var availableProductVersionsObj = this.ViewModel;

		// Unsubscribes here so the view model no longer holds this fragment once it is destroyed.
		availableProductVersionsObj.ShowDeviceInfoPage -= ShowDeviceInfo;
		availableProductVersionsObj.LoadReleaseNotesPage -= OpenReleaseNotes;
		
		base.OnDestroy ();
	}
}

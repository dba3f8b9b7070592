/// <summary>
/// Shows the list of available product versions inside the home screen's content frame and adds
/// itself to the back stack. OnCreateView reads a rotation flag from saved state, loads a view
/// model if the base class has none, hooks two view-model events, inflates the bound layout and
/// hides the refresh button. The view model later calls ShowDeviceInfo to reveal that button, or
/// OpenReleaseNotes with a link to open. OnViewCreated starts the data services unless the flag is
/// set, and OnDestroy unhooks both events.
/// </summary>
[global::Android.Runtime.Register ("milaTro.droid.views.Version_and_Package_list_View")]
[global::MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation (typeof (global::MilaTro.Core.ViewModels.HomeViewModel), global::MilaTro.Droid.Resource.Id.content_frame, AddToBackStack = true)]
internal class AvailableVersionsFragment : global::MilaTro.Droid.Views.Fragments.BaseFragment<global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel> {

	global::Android.Widget.ImageView mRefreshButton;
	bool isScreenRotated;

	public AvailableVersionsFragment ()
		: base ()
	{
	}

	public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
	{
		var view = base.OnCreateView (inflater, container, savedInstanceState);
	
		// The flag changes only when the bundle carries the key; otherwise it keeps its value,
		// which is false on a new instance.
		if (savedInstanceState != null)
			if (savedInstanceState.ContainsKey ("_isScreenRotated"))
				isScreenRotated = savedInstanceState.GetBoolean ("_isScreenRotated");

		// The loader is resolved from the IoC container; the `as` cast leaves null if it returns
		// another type.
		if (ViewModel == null)
			ViewModel = MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>().LoadViewModel(new MvvmCross.ViewModels.MvxViewModelRequest(typeof(global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel)), null) as global::MilaTro.Core.ViewModels.AvailableProductVersionsViewModel;
		
		// Removing before adding keeps one subscription per event when this retained instance runs
		// OnCreateView again.
		ViewModel.ShowDeviceInfoPage -= ShowDeviceInfo;
		ViewModel.LoadReleaseNotesPage -= OpenReleaseNotes;
		ViewModel.ShowDeviceInfoPage += ShowDeviceInfo;
		ViewModel.LoadReleaseNotesPage += OpenReleaseNotes;
		
		// The bound layout is what is returned; the view from the base call is not used.
		var boundView = this.BindingInflate(global::MilaTro.Droid.Resource.Layout.VersionAndProductPackageListView, null);
		
		mRefreshButton = boundView.FindViewById<global::Android.Widget.ImageView>(global::MilaTro.Droid.Resource.Id.refresh_toolbar_button);
		
		if (mRefreshButton != null)
		{
			// The button stays hidden until ShowDeviceInfo makes it visible.
			mRefreshButton.Visibility = global::Android.Views.ViewStates.Gone;
		}

		// A retained instance keeps its fields and event subscriptions across configuration
		// changes.
		RetainInstance = true;
		return boundView;
	}

	public void ShowDeviceInfo()
	{
		if (mRefreshButton != null) {
			mRefreshButton.Visibility = global::Android.Views.ViewStates.Visible;
		}
	}

	public void OpenReleaseNotes(string link)
	{
		// The link becomes a URI for an ActionView intent, so whichever app handles that URI opens
		// it.
		Android.Net.Uri uri = Android.Net.Uri.Parse(link);
		Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
		StartActivity(intent);
	}

	public override void OnViewCreated (global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
	{
		base.OnViewCreated (view, savedInstanceState);

		// Data services start only when the rotation flag is false.
		if (isScreenRotated != true) 
		{
			ViewModel.StartDataServices ();
		}
	}

	public override void OnDestroy ()
	{

		// Detaching stops the view model from calling back into a destroyed fragment.
		ViewModel.ShowDeviceInfoPage -= ShowDeviceInfo;
		ViewModel.LoadReleaseNotesPage -= OpenReleaseNotes;
		
		base.OnDestroy ();
	}
}

/// <summary>
/// Shows the product list inside the home screen's fragment container. OnCreateView loads a view
/// model if none is set, reads a rotation flag from saved state, retains the instance, inflates the
/// bound layout and subscribes to the alert-dialog event. OnViewCreated asks for available products
/// unless the flag is set. OnViewStateRestored reads the flag again, and OnDestroyView removes the
/// subscription.
/// </summary>
[global::Android.Runtime.Register ("milaTro.droid.views.ProductListFragmentView")]
[global::MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation (typeof (global::MilaTro.Core.ViewModels.HomeViewModel), global::MilaTro.Droid.Resource.Id.fragment_container)]
internal class ProductListFragment : global::MilaTro.Droid.Views.Fragments.BaseFragment<global::MilaTro.Core.ViewModels.ProductListFragmentViewModel> {

	bool isScreenRotated;

	public ProductListFragment ()
		: base ()
	{
	}

	public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
	{
		var view = base.OnCreateView (inflater, container, savedInstanceState);

		if (ViewModel == null)
			ViewModel = MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>().LoadViewModel(new MvvmCross.ViewModels.MvxViewModelRequest(typeof(global::MilaTro.Core.ViewModels.ProductListFragmentViewModel)), null) as global::MilaTro.Core.ViewModels.ProductListFragmentViewModel;

		// The flag is set only when the bundle holds the key, so a fresh start leaves it false.
		if (savedInstanceState != null)
			if (savedInstanceState.ContainsKey ("_isScreenRotated"))
				isScreenRotated = savedInstanceState.GetBoolean ("_isScreenRotated");

		// Retaining keeps this object and its flag across configuration changes.
		RetainInstance = true;

		var boundView = this.BindingInflate(global::MilaTro.Droid.Resource.Layout.ProductListFragmentView, null);

		// Each OnCreateView adds the handler once and OnDestroyView removes it, so a view lifetime
		// holds one subscription.
		ViewModel.HandleResponseFromAlertDialog += OnAlertDialogResponse;

		return boundView;
	}

	public override void OnViewCreated (global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState)
	{
		base.OnViewCreated (view, savedInstanceState);

		if (isScreenRotated != true)
		{
			// Products are requested, passing true, only when the rotation flag is false.
			ViewModel.GetAvailableProducts (true);
		}
	}

	void OnAlertDialogResponse (global::MilaTro.Core.Models.Enums.AlertBoxReturnMessageState state)
	{
	}

	public override void OnViewStateRestored (global::Android.OS.Bundle savedInstanceState)
	{
		// Android calls this after OnViewCreated, so a flag read here is seen only by later
		// checks.
		base.OnViewStateRestored (savedInstanceState);

		if (savedInstanceState != null)
			if (savedInstanceState.ContainsKey ("_isScreenRotated"))
				isScreenRotated = savedInstanceState.GetBoolean ("_isScreenRotated");
	}

	public override void OnDestroyView ()
	{
		// The handler is removed before the base tears down the view.
		ViewModel.HandleResponseFromAlertDialog -= OnAlertDialogResponse;

		base.OnDestroyView ();
	}
}

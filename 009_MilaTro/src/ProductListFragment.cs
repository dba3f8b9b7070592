[global::Android.Runtime.Register ("milaTro.droid.views.ProductListFragmentView")]
[global::MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation (typeof (global::MilaTro.Core.ViewModels.HomeViewModel), global::MilaTro.Droid.Resource.Id.fragment_container)]
internal class ProductListFragment : global::MilaTro.Droid.Views.Fragments.BaseFragment<global::MilaTro.Core.ViewModels.ProductListFragmentViewModel> {

	bool isScreenRotated;

	public ProductListFragment ()
		: base ()
	{
	}

	public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater p0, global::Android.Views.ViewGroup p1, global::Android.OS.Bundle p2)
	{
		var view = base.OnCreateView (p0, p1, p2);

		if (ViewModel == null)
			ViewModel = MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>().LoadViewModel(new MvvmCross.ViewModels.MvxViewModelRequest(typeof(global::MilaTro.Core.ViewModels.ProductListFragmentViewModel)), null) as global::MilaTro.Core.ViewModels.ProductListFragmentViewModel;

		// Read after the view model is ensured; a true value stops GetAvailableProducts from
		// running again after rotation.
		if (p2 != null)
			if (p2.ContainsKey ("_isScreenRotated"))
				isScreenRotated = p2.GetBoolean ("_isScreenRotated");

		RetainInstance = true;

		var productListObj = this.ViewModel;

		var view1 = this.BindingInflate(global::MilaTro.Droid.Resource.Layout.ProductListFragmentView, null);

		productListObj.HandleResponseFromAlertDialog += OnAlertDialogResponse;

		return view1;
	}

	public override void OnViewCreated (global::Android.Views.View p0, global::Android.OS.Bundle p1)
	{
		base.OnViewCreated (p0, p1);
		var model = this.ViewModel;

		if (isScreenRotated != true)
		{
			model.GetAvailableProducts (true);
		}
	}

	void OnAlertDialogResponse (global::MilaTro.Core.Models.Enums.AlertBoxReturnMessageState state)
	{
	}

	/// <summary>
	/// Reads the same flag again, since this callback also receives the saved state.
	/// </summary>
	public override void OnViewStateRestored (global::Android.OS.Bundle p0)
	{
		base.OnViewStateRestored (p0);

		if (p0 != null)
			if (p0.ContainsKey ("_isScreenRotated"))
				isScreenRotated = p0.GetBoolean ("_isScreenRotated");
	}

	public override void OnDestroyView ()
	{
		var productListObj = this.ViewModel;

		// Pairs with the subscription in OnCreateView, so each recreated view adds exactly one
		// handler.
		productListObj.HandleResponseFromAlertDialog -= OnAlertDialogResponse;

		base.OnDestroyView ();
	}
}

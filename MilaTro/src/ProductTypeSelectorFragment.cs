/*
 * Shows the product type selector inside the content frame of the home screen and binds its layout
 * to a view model. That view model is loaded on demand if none was supplied. On creation, a
 * screen-rotated flag is read from the saved state, and the selector helper's setup runs only when
 * that flag is false.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.SetProductSetup.Views;
using MilaTro.Droid.Views.Fragments;

[MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.content_frame)]
[Register("milaTro.droid.views.ProductTypeSelectorFragmentView")]
internal class ProductTypeSelectorFragment : BaseFragment<ProductTypeSelectorFragmentViewModel>
{
    private bool _isScreenRotated;

    private ProductTypeSelectorFragmentViewModel _viewModel => ViewModel;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // The base result is not used; the view returned is the one inflated below.
        var ignored = base.OnCreateView(inflater, container, savedInstanceState);

        if (savedInstanceState != null)
        {
            if (savedInstanceState.ContainsKey("_isScreenRotated"))
            {
                _isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
            }
        }

        // If no view model was supplied, one is loaded through the IoC loader without parameters
        // or saved state.
        if (ViewModel == null)
        {
            var loader = MvvmCross.Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
            ViewModel = loader.LoadViewModel(new MvxViewModelRequest(typeof(ProductTypeSelectorFragmentViewModel), null, null), null) as ProductTypeSelectorFragmentViewModel;
        }

        // The fragment object and its fields are kept across configuration changes.
        RetainInstance = true;

        var view = this.BindingInflate(Resource.Layout.ProductTypeSelector_View, null);

        return view;
    }
    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        var viewModel = ViewModel;
        base.OnViewCreated(view, savedInstanceState);

        // The flag was read in OnCreateView, so a restore marked as a rotation skips the setup
        // step.
        if (!_isScreenRotated)
        {
            ProductTypeSelectorHelper.SetupProductTypeSelector(_viewModel);
        }
    }
    public override void OnViewStateRestored(Bundle savedInstanceState)
    {
        // This runs after OnViewCreated, so the flag read here only affects later callbacks.
        base.OnViewStateRestored(savedInstanceState);

        if (savedInstanceState != null)
        {
            if (savedInstanceState.ContainsKey("_isScreenRotated"))
            {
                _isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
            }
        }
    }
}

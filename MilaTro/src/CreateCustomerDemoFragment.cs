/*
 * Builds the customer demo screen. It restores a rotation flag from saved state and, if no view
 * model is attached yet, creates one through the MvvmCross loader. It passes the fragment's
 * arguments to the view model and sets its message from the demo button state, then inflates the
 * bound layout. Destroying the fragment puts the button state back to SIGNIN.
 */
using Android.Content;
using Android.OS;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.Views.Fragments;

internal class CreateCustomerDemoFragment : BaseFragment<CreateCustomerDemoFragmentViewModel>
{
    /// <summary>
    /// Read back from the key that BaseFragment.OnSaveInstanceState always writes as true.
    /// </summary>
    private bool _isScreenRotated = false;
    public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
    {
        if (savedInstanceState != null)
        {
            if (savedInstanceState.ContainsKey("_isScreenRotated"))
            {
                _isScreenRotated = savedInstanceState.GetBoolean("_isScreenRotated");
            }
        }

        // The view returned here is discarded; the view handed back to Android is the one inflated
        // with bindings further down.
        var ignoreInflatedView = base.OnCreateView(inflater, container, savedInstanceState);
        if (ViewModel == null)
        {
            var mvxViewModelLoader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
            // Requests a fresh view model with no parameters or saved state, only when the base
            // setup left ViewModel null.
            ViewModel = mvxViewModelLoader.LoadViewModel(new MvvmCross.ViewModels.MvxViewModelRequest(typeof(CreateCustomerDemoFragmentViewModel), null, null), null) as CreateCustomerDemoFragmentViewModel;
        }
        // A retained fragment survives configuration changes such as rotation, so the view model
        // stays attached to the same instance.
        RetainInstance = true;
        CreateCustomerDemoFragmentViewModel viewModel = ViewModel;
        if (Arguments != null)
        {
            viewModel.LoadArgumentsFromParentFragment(Arguments);
        }
        // Runs after the arguments are loaded, so the message is read from whatever state they
        // produced.
        viewModel.Message = viewModel.DemoButtonStateString;

        var view = this.BindingInflate(Resource.Layout.fragment_customer_demo, null);
        return view;
    }
    public override void OnDestroy()
    {
        CreateCustomerDemoFragmentViewModel viewModel = ViewModel;
        // Reset before base teardown, while the view model is still reachable through ViewModel.
        viewModel.CreateCustomerDemoButtonState = CreateCustomerDemoButtonState.SIGNIN;
        base.OnDestroy();
    }
}

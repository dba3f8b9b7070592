/*
 * Base for the app's fragments; every state save also stores _isScreenRotated as true, which
 * CreateCustomerDemoFragment reads back when its view is recreated.
 */
using Android.OS;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MilaTro.Droid.Views.Fragments
{
    public class BaseFragment<TViewModel> : MvxFragment<TViewModel> where TViewModel : class, IMvxViewModel
    {
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean("_isScreenRotated", true);
        }
    }
}

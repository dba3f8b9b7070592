// Stands in for MvvmCross's Support-library views: the bound AppCompat activity, fragment and dialog fragment, the AppCompat setup base and the launcher activity.
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public abstract class MvxAppCompatSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }

    // Its view model (from the request that started it) is its bindings' data; the layout it sets is bound.
    public class MvxAppCompatActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner
    {
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get => BindingContext.DataContext as IMvxViewModel;
            set => BindingContext.DataContext = value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            ViewModel ??= MvxAndroidViewModelRequests.Load(this);
            base.OnCreate(bundle);
            ViewModel?.ViewCreated();
        }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppearing();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext.ClearAllBindings();
        }
    }

    // The app's launcher: runs the setup once, then the app start, which shows the start view model's view.
    public class MvxSplashScreenAppCompatActivity<TMvxAndroidSetup, TApplication> : MvxAppCompatActivity
        where TMvxAndroidSetup : MvxAppCompatSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetup.EnsureInitialized<TMvxAndroidSetup>();
            base.OnCreate(bundle);
            RunAppStart();
        }

        // A failure surfaces on the main thread.
        async void RunAppStart() => await Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
    }
}

namespace MvvmCross.Droid.Support.V4
{
    // Its view model (set by the presenter or by the fragment) is its bindings' data; a retained fragment binds each new view anew.
    public class MvxFragment<TViewModel> : Fragment, IMvxView, IMvxBindingContextOwner where TViewModel : class, IMvxViewModel
    {
        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public TViewModel ViewModel
        {
            get => BindingContext.DataContext as TViewModel;
            set => BindingContext.DataContext = value;
        }

        IMvxViewModel IMvxView.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        // Also a member: fragments that import no binding namespace call it.
        public View BindingInflate(int resourceId, ViewGroup viewGroup) => MvxBindingContextOwnerExtensions.BindingInflate(this, resourceId, viewGroup);

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppearing();
        }

        public override void OnDestroyView()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy();
        }
    }

    public class MvxDialogFragment<TViewModel> : DialogFragment, IMvxView, IMvxBindingContextOwner where TViewModel : class, IMvxViewModel
    {
        public MvxDialogFragment() { }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public TViewModel ViewModel
        {
            get => BindingContext.DataContext as TViewModel;
            set => BindingContext.DataContext = value;
        }

        IMvxViewModel IMvxView.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppearing();
        }

        public override void OnDestroyView()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy();
        }
    }
}

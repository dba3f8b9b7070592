using Android.App;
using MilaTro.Core;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace MilaTro.Droid.Views
{
    // The app's launcher: sets the app up once, then opens its start screen.
    [Activity(MainLauncher = true, NoHistory = true)]
    public class SplashScreen : MvxSplashScreenAppCompatActivity<Setup, App>
    {
    }
}

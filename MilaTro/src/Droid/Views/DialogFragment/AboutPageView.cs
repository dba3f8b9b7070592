/*
 * Fills the About view model's action hooks with Android work and then inflates and binds the
 * about_page layout. The hooks put the serial on the clipboard, share or view the log file through
 * a content URI, and dismiss the dialog.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using MilaTro.Core.Application;
using MilaTro.Core.ViewModels;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MilaTro.Droid.Views.DialogFragment
{
    // The About dialog: serial number and version; copies the serial, shares or opens the log file.
    public class AboutPageView : MvxDialogFragment<AboutPageViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ViewModel.CopyToClipBoard = text => ((ClipboardManager)Activity.GetSystemService(Context.ClipboardService)).PrimaryClip = ClipData.NewPlainText("serial", text);
            // FileProvider gives a content URI, not a file path. The receiving app can read that
            // URI only because of GrantReadUriPermission, so without the flag it cannot open the
            // log.
            ViewModel.LaunchShareLogFileIntent = () => StartActivity(new Intent(Intent.ActionSend).SetType("text/plain").PutExtra(Intent.ExtraStream, LogFile()).AddFlags(ActivityFlags.GrantReadUriPermission));
            ViewModel.LaunchOpenLogFileIntent = () => StartActivity(new Intent(Intent.ActionView).SetDataAndType(LogFile(), "text/plain").AddFlags(ActivityFlags.GrantReadUriPermission));
            ViewModel.CloseAboutDialog = Dismiss;
            return this.BindingInflate(Resource.Layout.about_page, null);
        }

        /// <summary>
        /// The log file path is resolved afresh on each call, from the registered application
        /// paths.
        /// </summary>
        Android.Net.Uri LogFile()
        {
            var paths = Mvx.IoCProvider.Resolve<IApplicationPaths>();
            // GetUriForFile throws if no FileProvider is configured under this authority, or if
            // the log file lies outside the paths that provider exposes.
            return FileProvider.GetUriForFile(Activity, Activity.PackageName + ".provider", new Java.IO.File(System.IO.Path.Combine(paths.LogDirectoryAbsolutePath, paths.LogFileName)));
        }
    }
}

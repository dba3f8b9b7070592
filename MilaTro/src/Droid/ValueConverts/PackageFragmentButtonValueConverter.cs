/*
 * Maps the package-installation button state to a localized caption for MvvmCross binding: the
 * enum's zero value shows the install string, FINISH shows the finish string, and every other
 * state shows nothing.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Converters;
using MilaTro.Core.Models.Enums;
namespace MilaTro.Droid.ValueConverts
{
    public class PackageFragmentButtonValueConverter : MvxValueConverter<PackageInstallationButtonState, string>
    {
        protected override string Convert(PackageInstallationButtonState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = "";
            // default(...) is the zero-valued member, so whichever state is numbered 0 gets the
            // install caption.
            if (value == default(PackageInstallationButtonState))
            {
                text = Android.App.Application.Context.Resources.GetString(Resource.String.button_install);
            }
            else if (value == PackageInstallationButtonState.FINISH)
            {
                text = Android.App.Application.Context.Resources.GetString(Resource.String.button_finish);
            }
            return text;
        }
    }
}

/*
 * Maps the relinquish-licence button state to a localized caption from the application resources
 * for MvvmCross binding. Sign-in, relinquish and finish each get their own string, while the
 * button text stays blank for any other value.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Converters;
using MilaTro.Core.Models.Enums;
namespace MilaTro.Droid.ValueConverts
{
    public class RelinquishLicenseButtonValueConverter : MvxValueConverter<RelinquishLicenseButtonState, string>
    {
        protected override string Convert(RelinquishLicenseButtonState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any state outside the three cases keeps this empty default, so the button shows no
            // text.
            string text = "";
            switch (value)
            {
                case RelinquishLicenseButtonState.SIGNIN:
                    text = Android.App.Application.Context.Resources.GetString(Resource.String.button_sign_in);
                    break;
                case RelinquishLicenseButtonState.RELINQUISH:
                    text = Android.App.Application.Context.Resources.GetString(Resource.String.button_relinquish);
                    break;
                case RelinquishLicenseButtonState.FINISH:
                    text = Android.App.Application.Context.Resources.GetString(Resource.String.button_finish);
                    break;
            }
            return text;
        }
    }
}

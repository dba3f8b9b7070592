/*
 * Maps the create-customer-demo button state to its caption for MvvmCross binding, reading
 * localized strings from the application resources so the text follows the device language.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Converters;
using MilaTro.Core.Models.Enums;
namespace MilaTro.Droid.ValueConverts
{
    public class CreateCustomerDemoButtonValueConverter : MvxValueConverter<CreateCustomerDemoButtonState, string>
    {
        protected override string Convert(CreateCustomerDemoButtonState value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts empty so BLANK, and any state the switch doesn't list, shows no caption.
            string text = "";
            switch (value)
            {
                case CreateCustomerDemoButtonState.SIGNIN:
                    text = Android.App.Application.Context.Resources.GetString(Resource.String.button_sign_in);
                    break;
                case CreateCustomerDemoButtonState.BLANK:
                    text = "";
                    break;
                case CreateCustomerDemoButtonState.FINISH:
                    text = Android.App.Application.Context.Resources.GetString(Resource.String.button_finish);
                    break;
            }
            return text;
        }
    }
}

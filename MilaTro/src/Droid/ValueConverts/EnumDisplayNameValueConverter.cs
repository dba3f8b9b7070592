/*
 * Turns an enum value into display text for bindings, using the text of a DescriptionAttribute on
 * the enum member when present and otherwise the member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmCross.Converters;
namespace MilaTro.Droid.ValueConverts
{
    public class EnumDisplayNameValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a non-null enum; anything else throws in the cast or in
            // GetEnumDisplayName.
            return EnumDisplayNameValueConverter.GetEnumDisplayName((Enum)value);
        }

        public static string GetEnumDisplayName(Enum value)
        {
            // For a value with no single named member, such as an undefined number or combined
            // flags, ToString gives text that isn't a field name, so GetField returns null and the
            // next line throws.
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] array = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (array != null && array.Length > 0)
            {
                return array[0].Description;
            }
            return value.ToString();
        }
    }
}

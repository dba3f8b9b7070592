/*
 * Builds a request URL from a template by filling bracketed macros in its query parameters with
 * device and product values. The template is split at '?', and the path part is kept as is. Each
 * '&'-separated parameter has its known macros replaced. A parameter that still holds '['
 * afterwards is dropped, and the result is escaped with Uri.EscapeUriString.
 */
using System;
using MvvmCross;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.Utils
{
    public class URLUtils
    {
        public static String SubstituteURLMacros(string serialNumber, string hardware, Product product,string baseURL)
        {
            string url = "";
            // Only the text between the first and second '?' is read as the query. Anything after
            // a second '?' is ignored, and a URL with no '?' comes back as just its escaped path.
            string[] baseURLParseList = baseURL.Split('?');
            if (baseURLParseList.Length != 0)
            {
               url = baseURLParseList[0];
               if (baseURLParseList.Length > 1)
                {
                    // The separator starts as '?' and switches to '&' only after a parameter is
                    // kept, so dropped parameters leave no stray separators. With template
                    // "h/p?a=[ProductKey]&b=[SerialNumber]", a null product and serial "S1", the
                    // result is "h/p?b=S1".
                    string appendChar = "?";
                    string[] paramList = baseURLParseList[1].Split('&');
                    for (int i = 0; i < paramList.Length; i++)
                    {
                        string str = paramList[i];
                        if (str.Contains("[ProductKey]"))
                        {
                            if (product != null)
                            {
                                str = str.Replace("[ProductKey]", product.Key);
                            }
                        }
                        if (str.Contains("[PackageVersion]"))
                        {
                            // The platform service is resolved again for every parameter that
                            // contains this macro.
                            var platformSupport = Mvx.IoCProvider.Resolve<IPlatformSupport>();
                            if (platformSupport != null)
                            {
                                str = str.Replace("[PackageVersion]", platformSupport.CurrentPackageVersionString);
                            }
                        }
                        if (str.Contains("[SerialNumber]"))
                        {
                            // A null serialNumber makes Replace remove the macro, leaving an empty
                            // value rather than dropping the parameter.
                            str = str.Replace("[SerialNumber]", serialNumber);
                        }
                        // [Device] and [DeviceHardware] both receive the same hardware value.
                        // "[DeviceHardware]" does not contain "[Device]", so the two checks never
                        // match each other's token.
                        if (str.Contains("[Device]"))
                        {
                            str = str.Replace("[Device]", hardware);

                        }
                        if (str.Contains("[DeviceHardware]"))
                        {
                            str = str.Replace("[DeviceHardware]", hardware);

                        }
                        // Like [ProductKey], this branch and those after it leave the token in place
                        // when there is no product.
                        if (product != null && str.Contains("[Version]"))
                        {
                            // Falls back to "Unknown" when the product config has no registration
                            // system version.
                            string version = "Unknown";
                            if (!string.IsNullOrEmpty(product.Config.RegistrationSystemVersionString))
                                version = product.Config.RegistrationSystemVersionString;
                            str = str.Replace("[Version]", version);
                        }
                        if (product != null && str.Contains("[ProductName]"))
                        {
                            // The precedence is RegistrationProductNameString first, then
                            // DefaultRegistrationProductName, then "Unknown".
                            string name = "Unknown";
                            if (!string.IsNullOrEmpty(product.Config.DefaultRegistrationProductName))
                                name = product.Config.DefaultRegistrationProductName;
                            if (!string.IsNullOrEmpty(product.Config.RegistrationProductNameString))
                                name = product.Config.RegistrationProductNameString;

                            str = str.Replace("[ProductName]", name);
                        }
                        if (product != null && str.Contains("[Modules]"))
                        {
                            string mods = "";
                            // Modules are joined with '/', so ["A","B","C"] gives "A/B/C"; an
                            // empty list gives "Standard".
                            if (product.Config.RegistrationModuleList.Count > 0)
                            {
                                mods = product.Config.RegistrationModuleList[0];
                                for (int j = 1; j < product.Config.RegistrationModuleList.Count; j++)
                                {
                                    mods += "/";
                                    mods += product.Config.RegistrationModuleList[j];
                                }
                            }
                            else
                            {
                                mods = "Standard";
                            }
                            str = str.Replace("[Modules]", mods);
                        }
                        // This drops a parameter that has an unknown macro, a macro left in place
                        // because the product or platform service is null, or a substituted value
                        // that itself contains '['.
                        if (!str.Contains("["))
                        {
                            url += appendChar;
                            url += str;
                            appendChar = "&";
                        }
                    }
                }
            }
            // EscapeUriString percent-encodes characters such as spaces (" " becomes "%20") but
            // leaves '?' and '&' as they are, so the separators built above survive.
            return Uri.EscapeUriString(url);
        }
    }
}

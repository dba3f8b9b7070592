/*
 * Helpers for licence data: two methods return a fixed file name, one scans a licence file line by
 * line for an UNLICENSED serial marker, and two look up product entries in a License model by
 * name. LicensedForHardwareOverride builds on FindProductRecordForPart to accept a pipe-separated
 * list of alternatives, so a single lookup path does all name matching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using MilaTro.Core.Models;
namespace MilaTro.Droid.Utils
{
    public class LicenseUtils
    {
        public static bool GetDestinationPathForSharedLicenseFile(string filename, out string destinationFilePath)
        {
            bool result = true;
            destinationFilePath = "license.xml";
            return result;
        }

        public static bool GetDefaultSharedLicenseFilePath(out string sharedLicenseFilePath)
        {
            sharedLicenseFilePath = "license.xml";
            return true;
        }

        /// <summary>
        /// Matches only when the whole element sits on one line with exactly this spelling and
        /// case; an empty file gives false, and a path that can't be opened throws from the
        /// StreamReader constructor.
        /// </summary>
        public static bool CheckForUnlicensedLicense(string licenceTempName)
        {
            bool result = false;
            StreamReader streamReader = new StreamReader(licenceTempName);
            string text;
            while ((text = streamReader.ReadLine()) != null)
            {
                if (text.Contains("<serialnumber>UNLICENSED</serialnumber>"))
                {
                    result = true;
                    break;
                }
            }
            streamReader.Close();
            return result;
        }

        /// <summary>
        /// Returns the first product whose name equals licenseName ignoring case under the
        /// invariant culture, or null when license is null or nothing matches.
        /// </summary>
        public static ProductLicense FindProductRecordForPart(License license, string licenseName)
        {
            if (license != null)
            {
                using (List<ProductLicense>.Enumerator enumerator = license.products.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ProductLicense current = enumerator.Current;
                        bool flag = current.name.Equals(licenseName, StringComparison.InvariantCultureIgnoreCase);
                        if (flag)
                        {
                            return current;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as any name in the list has a product record; a null or empty list
        /// gives false. Example: "A|B" looks up A, then B only if A is absent, and "A||B" also
        /// looks up an empty name.
        /// </summary>
        public static bool LicensedForHardwareOverride(License license, string licensesToSearchFor)
        {
            if (!string.IsNullOrEmpty(licensesToSearchFor))
            {
                string[] array = licensesToSearchFor.Split(new string[]
                {
                    "|"
                }, StringSplitOptions.None);
                for (int i = 0; i < array.Length; i++)
                {
                    string licenseName = array[i];
                    ProductLicense productLicense = LicenseUtils.FindProductRecordForPart(license, licenseName);
                    if (productLicense != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

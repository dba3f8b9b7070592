/*
 * Compares dotted version strings component by component as integers, returning -1 when the old
 * version is older, 0 when equal and 1 when newer. The branded check turns that result into a
 * yes/no answer and can force a "not installed" answer for identical versions.
 */
using System;
namespace MilaTro.Core.Utils
{
    public class VersionComparer
    {
        public static int CheckIfNewerVersionIsAlreadyInstalled(string oldVersion, string newVersion)
        {
            // A null or empty old version counts as older, so any new version is treated as an
            // upgrade.
            if (string.IsNullOrEmpty(oldVersion))
                return -1;

            int compareResult = 0;
            string[] oldVersionSplit = oldVersion.Split('.');
            string[] newVersionSplit = newVersion.Split('.');
            int minLength = Math.Min(oldVersionSplit.Length, newVersionSplit.Length);

            for (int i = 0; i < minLength; i++)
            {
                int oldVal = 0;
                int newVal = 0;
                try
                {
                    // A component that is not a number is read as 0, so "1.beta" and "1.0" compare
                    // equal.
                    oldVal = System.Convert.ToInt32(oldVersionSplit[i]);
                }
                catch( System.FormatException ){}

                try
                {
                    newVal = System.Convert.ToInt32(newVersionSplit[i]);
                }
                catch( System.FormatException ){}

                if (oldVal < newVal)
                {
                    compareResult = -1;
                    break;
                }

                if (oldVal > newVal)
                {
                    compareResult = 1;
                    break;
                }
            }
            // When all shared components match, the version with more components counts as newer:
            // old "1.2.0" against new "1.2" gives 1, even though the extra part is zero.
            if (compareResult == 0 && (oldVersionSplit.Length != newVersionSplit.Length))
            {
                 compareResult = ((oldVersionSplit.Length > newVersionSplit.Length) ? 1 : -1);
            }

            return compareResult;
        }

        public static Boolean CheckIfBrandedTIMVersionIsAlreadyInstalled(string oldVersion, string newVersion, Boolean shouldSwitchBrandIfSameVersion)
        {
            int compareResult = CheckIfNewerVersionIsAlreadyInstalled(oldVersion, newVersion);
            // With the switch flag set, an identical version is treated as older, so the method
            // returns false and a reinstall can proceed. Otherwise it returns true whenever the
            // old version is the same or newer.
            if (compareResult == 0 && shouldSwitchBrandIfSameVersion == true)
                compareResult = -1;
            return (compareResult >= 0);
        }
    }
}

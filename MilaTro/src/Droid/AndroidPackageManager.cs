/*
 * Checks whether an Android package is installed and reads its version code and version name, each
 * by asking the application context's package manager for that package's info. Each method throws
 * ArgumentException for a null or empty name. Only DoesPackageExist turns a missing package into a
 * result (false).
 */
using System;
using MilaTro.Core.Models.Interfaces;
using Application = Android.App.Application;

namespace MilaTro.Droid
{
    /// <summary>
    /// Provides methods for interacting with android packages on device.
    /// </summary>
    public class AndroidPackageManager : IPackageManager
    {
        ///<inheritdoc/>
        public bool DoesPackageExist(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("The value of packageName is " + packageName);
            }

            try
            {
                // Only whether this lookup throws matters; the returned info is not read.
                var packageInfo = Application.Context.PackageManager.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Configurations);

                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                // The package manager throws NameNotFoundException when no package has this name.
                return false;
            }
        }

        ///<inheritdoc/>
        public int GetPackageVersionCode(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("The value of packageName is " + packageName);
            }

            // A missing package is not caught here, so NameNotFoundException reaches the caller.
            var packageInfo = Application.Context.PackageManager.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Configurations);

            return packageInfo.VersionCode;
        }

        ///<inheritdoc/>
        public string GetPackageVersionName(string packageName)
        {
            if (string.IsNullOrEmpty(packageName))
            {
                throw new ArgumentException("The value of packageName is " + packageName);
            }

            // As in GetPackageVersionCode, a missing package throws NameNotFoundException to the
            // caller.
            var packageInfo = Application.Context.PackageManager.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Configurations);

            return packageInfo.VersionName;
        }
    }
}

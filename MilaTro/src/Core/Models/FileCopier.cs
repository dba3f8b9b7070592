using System;
using System.IO;
using MvvmCross.Plugin.Messenger;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Class is used to copy files into packages
    /// </summary>
    public class FileCopier
        : ILatestVersionChecker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FileCopier()
            : base()
        {
            
        }
        /// <summary>
        /// Takes a new install entry and look at the current version on the device
        /// </summary>
        /// <param name="installEntry">New install file to be tested</param>
        public void SetCurrentVersion(InstallEntry installEntry)
        {
            if (installEntry == null)
            {
                // Both checks throw the same exception with the same text, so a caller cannot tell
                // a null entry from a null TargetVersionLocation.
                throw new ArgumentNullException("The value of installEntry is null");
            }

            if (installEntry.TargetVersionLocation == null)
            {
                throw new ArgumentNullException("The value of installEntry is null");
            }
            
            // A version that is already set is kept. Only a null or empty one is replaced with the
            // "Not Installed" marker.
            if (string.IsNullOrEmpty(installEntry.CurrentVersion))
            {
                installEntry.CurrentVersion = "Not Installed";
            }
        }

        /// <summary>
        /// A new install is available while the file is not on the device.
        /// </summary>
        public bool IsNewInstallAvailable(InstallEntry installEntry, bool logVersions, out bool anyExistingVersionInstalled, out bool aNewerVersionAlreadyInstalled)
        {
            anyExistingVersionInstalled = IsInstalled(installEntry);
            aNewerVersionAlreadyInstalled = false;
            return !anyExistingVersionInstalled;
        }

        /// <summary>
        /// Method to check if the file have already been installed
        /// </summary>
        /// <param name="installEntry">The install entry</param>
        /// <returns>True if the file already is installed</returns>
        private bool IsInstalled(InstallEntry installEntry)
        {
            // Parses Version first, so a null or malformed version throws even when the
            // entry has no files. The parsed value is not used further.
            System.Version newestPackageVersion = new System.Version(installEntry.Version);

            if (installEntry.Files.Count < 1)
            {
                return false;
            }
           
            //Generate the full path         
            string fileName = installEntry.TargetVersionLocation.Value;
            // Relative TargetVersionLocation values are resolved against the external storage root. An
            // absolute value would replace that root in Path.Combine.
            string externalStoragePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
           
            string fullPath = Path.Combine(externalStoragePath, fileName);

            //Get the type
            string type = installEntry.TargetVersionLocation.type;
            
            // Only "local_antenna" entries count as installed. The comparison is ordinal and
            // case-sensitive.
            if (!type.Equals("local_antenna"))
            {
                return false;
            }
            
            //Test if the file is installed according to the file type
            return System.IO.File.Exists(fullPath);
        }
        
        /// <summary>
        /// Method used to get version number from a CPV file
        /// </summary>
        /// <param name="path">Path to the current csd</param>
        /// <returns>Version information</returns>
        private System.Version GetVersion(string path)
        {
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.StartsWith("Version=", StringComparison.Ordinal))
                        {
                            // Skips the 8 characters of "Version=", so "Version= 2.5 beta" gives
                            // "2.5" once the part after the first space is cut off.
                            string ver = line.Substring(8).Trim();
                            int index = ver.IndexOf(' ');
                            System.Version versionInfo;
                            if (index >= 0)
                            {
                                versionInfo = new System.Version(ver.Substring(0, index));
                            }
                            else
                            {
                                versionInfo = new System.Version(ver);
                            }

                            // Update the format of the version to be 'a.b.a.b'
                            // If the format (after splitting on '.') is 2 , then the version is 'a.b'
                            string[] strList = versionInfo.ToString().Split('.');
                            if (strList.Length == 2)
                            {
                                // Two-part versions are widened to four parts by repeating major
                                // and minor, so "2.5" becomes 2.5.2.5.
                                versionInfo = new System.Version(versionInfo.Major, versionInfo.Minor, versionInfo.Major, versionInfo.Minor);
                            }

                            // Returns the first "Version=" line found. Any later ones are ignored.
                            return versionInfo;
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }

            // Returns 0.0 when the file is missing or unreadable, when no line starts with
            // "Version=", or when the text cannot be parsed.
            return new System.Version("0.0");
        }        
    }
}

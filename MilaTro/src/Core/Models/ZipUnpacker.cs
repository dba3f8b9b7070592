using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using MvvmCross.Plugin.Messenger;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// Class to unpack zip packages
    /// </summary>
    public class ZipUnpacker
        : ILatestVersionChecker
    {
        /// <summary>
        /// Date field offset
        /// </summary>
        private const int DATE_FIELD_OFFSET = 11;

        /// <summary>
        /// Description field of signature file
        /// </summary>
        private const string DESCRIPTION_FIELD = "Brimeto GeoDB DatabaseWA";

        /// <summary>
        /// Version number field offset
        /// </summary>
        private const int VERSION_FIELD_OFFSET = 24;

        /// <summary>
        /// Output directory
        /// </summary>
        private string outputDir;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="outputDir">Output directory for the package</param>
        public ZipUnpacker(string outputDir)         
        : base()
        {
            this.outputDir = outputDir;
        }
        /// <summary>
        /// Takes a new install entry and look at the current version on the device
        /// </summary>
        /// <param name="installEntry">New install file to be tested</param>
        public void SetCurrentVersion(InstallEntry installEntry)
        {
            if (installEntry == null)
            {
                throw new ArgumentNullException("The value of installEntry is null");
            }

            if (installEntry.TargetVersionLocation == null)
            {
                throw new ArgumentNullException("The value of installEntry is null");
            }
            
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
        /// Unpacks the package
        /// </summary>
        /// <param name="package">Stream object</param>
        /// <returns>Task of the unpacking</returns>
        public async Task InstallPackage(Stream package)
        {
            using (var zip = new ZipInputStream(package))
            {
                await this.ExtractZip(zip);
            }
        }

        /// <summary>
        /// Extracts all entries of the zip stream into the output directory
        /// </summary>
        /// <param name="zip">Zip stream to extract</param>
        /// <returns>Task of the extraction</returns>
        private async Task ExtractZip(ZipInputStream zip)
        {
            // The blocking stream reads and file writes run on a worker thread. The stream is not
            // disposed until this task completes.
            await Task.Run(() =>
            {
                // Relative output folders resolve against the process's current directory.
                string baseDir = GetFullFolderPath(this.outputDir);
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    string fileName = Path.Combine(this.outputDir, entry.Name);
                    // Skips any entry whose resolved path falls outside the output folder, for
                    // example a name like "../x". The trailing separator on baseDir keeps a
                    // sibling folder such as "out2" from matching "out".
                    if (!Path.GetFullPath(fileName).StartsWith(baseDir, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    // A file entry needs its parent folder. A directory entry is itself the folder
                    // to create.
                    string directoryName = entry.IsFile
                                                           ? Path.GetDirectoryName(fileName)
                                                           : fileName;
                    try
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    catch (IOException ex)
                    {
                        // A failure to create the folder is only logged. File.Create below then
                        // throws for file entries.
                        Console.WriteLine(ex.Message);
                    }

                    if (!entry.IsFile)
                    {
                        continue;
                    }

                    var data = new byte[4096];

                    // Existing files are overwritten.
                    using (var output = System.IO.File.Create(fileName))
                    {
                        // Copies the bytes of the current entry only. ZipInputStream stops at the
                        // end of the entry.
                        StreamUtils.Copy(zip, output, data);
                    }
                }
            });
        }

        /// <summary>
        /// Gets the absolute path of a folder, ending with a directory separator
        /// </summary>
        /// <param name="folder">Folder path, may be relative or empty</param>
        /// <returns>The absolute folder path</returns>
        private static string GetFullFolderPath(string folder)
        {
            // An empty or null folder means the current directory.
            string full = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!full.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                full += Path.DirectorySeparatorChar;
            }

            return full;
        }

        /// <summary>
        /// Method to check if the file have already been installed
        /// </summary>
        /// <param name="installEntry">The install entry</param>
        /// <returns>True if the file already is installed</returns>
        private bool IsInstalled(InstallEntry installEntry)
        {
            // Parses Version first, so a null or malformed version throws even when the
            // entry has no files.
            System.Version newestPackageVersion = new System.Version(installEntry.Version);
            
            if (installEntry.Files.Count < 1)
            {
                return false;
            }
            
            //Generate the full path         
            string fileName = installEntry.TargetVersionLocation.Value;
            string externalStoragePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
           
            string fullPath = Path.Combine(externalStoragePath, fileName);

            //Get the type
            string type = installEntry.TargetVersionLocation.type;
            
            // Only these four exact type strings can count as installed. Every other type returns
            // false.
            if (!type.Equals("local_language") &&
                !type.Equals("local_csd") &&
                !type.Equals("local_signature_file") &&
                !type.Equals("local_version_file"))
            {
                return false;
            }
            
            //Test if the file is installed according to the file type
            if (!System.IO.File.Exists(fullPath))
                return false;
                      
            return true;
        }

        #region Signature file methods

        /// <summary>
        /// Method to get the version information of a signature file
        /// using the version marker
        /// </summary>
        /// <param name="path">Path to the file</param>
        /// <returns>The version of the signature file</returns>
        private System.Version GetVersion(string path)
        {
            byte[] signatureFile;
            int signatureFileSize;
            
            string versionNumber = string.Empty;            


            // The stream is not wrapped in using, so an exception from Read leaves it open.
            FileStream fs = new FileStream(
                               path,
                               FileMode.Open,
                               FileAccess.Read,
                               FileShare.Read);

            //Read version information from stream
            signatureFile = new byte[DATE_FIELD_OFFSET];
            // A single Read call may return fewer bytes than asked for even before the end of the
            // file, which is then treated the same as a short file.
            signatureFileSize = fs.Read(signatureFile, 0, DATE_FIELD_OFFSET);
            fs.Close();

            if (signatureFileSize != DATE_FIELD_OFFSET)
            {
                return new System.Version("0.0.0.0");
            }

            // Version 0x08 headers carry two characters, major, then two more, minor, in bytes 2
            // to 5. Headers 0x09 and above add four more characters in bytes 6 to 9 as a third
            // part.
            if (signatureFile[0] == 0x6c && signatureFile[1] == 0x08)
            {
                versionNumber += (char)signatureFile[2];
                versionNumber += (char)signatureFile[3];
                versionNumber += ".";
                versionNumber += (char)signatureFile[4];
                versionNumber += (char)signatureFile[5];
            }
            else if (signatureFile[0] == 0x6c && signatureFile[1] >= 0x09)
            {
                versionNumber += (char)signatureFile[2];
                versionNumber += (char)signatureFile[3];
                versionNumber += ".";
                versionNumber += (char)signatureFile[4];
                versionNumber += (char)signatureFile[5];
                versionNumber += ".";
                versionNumber += (char)signatureFile[6];
                versionNumber += (char)signatureFile[7];
                versionNumber += (char)signatureFile[8];
                versionNumber += (char)signatureFile[9];
            }

            if (versionNumber == string.Empty)
            {
                return new System.Version("0.0.0.0");
            }

            //Format the version number
            versionNumber = versionNumber.Replace(' ', '0');

            //Create the version object
            return new System.Version(versionNumber);
        }
        
        /// <summary>
        /// Method to get the version information of a signature file
        /// using the file name/description marker
        /// </summary>
        /// <param name="path">Path to the file</param>
        /// <returns>The version of the signature file</returns>
        private System.Version GetVersion2(string path)
        {
            short version = 0;
            string description;

            try
            {
                FileStream fs = new FileStream(
                               path,
                               FileMode.Open,
                               FileAccess.Read,
                               FileShare.Read);

                BinaryReader br = new BinaryReader(fs);

                // Reads the first 24 bytes as the ASCII description. The version is only read when
                // these bytes match DESCRIPTION_FIELD exactly.
                byte[] dword = br.ReadBytes(VERSION_FIELD_OFFSET);

                //Get description and verify if it is correct
                description = System.Text.Encoding.ASCII.GetString(dword);

                if (string.Compare(description, DESCRIPTION_FIELD) == 0)
                {
                    version = br.ReadInt16();
                }

                br.Close();

                // A mismatched description gives 0.0, the same as a failure.
                return new System.Version(version, 0);
            }
            catch (Exception)
            {
                return new System.Version("0.0");
            }
        }

        #endregion
        #region BW Version methods

        /// <summary>
        /// Method to get the version info from bw files
        /// </summary>
        /// <param name="path">Path to the version bw file</param>
        /// <returns>The version information in the file</returns>
        private System.Version GetBwVersion(string path)
        {
            try
            {
                string line;
                System.Version versionInfo = null;
                using (StreamReader reader = new StreamReader(path))
                {
                    line = reader.ReadLine();

                    if (line != null)
                    {
                        try
                        {
                            // Only the first line is parsed. One that cannot be parsed gives 0.0.
                            versionInfo = new System.Version(line);
                        }
                        catch
                        {
                            versionInfo = new System.Version(0, 0);
                        }
                    }
                }

                // Null when the file is empty, not 0.0.
                return versionInfo;
            }
            catch (Exception)
            {
               
            }

            return new System.Version("0.0");
        }

        /// <summary>
        /// Method to get the version info from CSD packages
        /// </summary>
        /// <param name="path">Path to the version bw file</param>
        /// <returns>The version information in the file</returns>
        private System.Version GetCsdVersion(string path)
        {
            System.Version versionInfo = new System.Version(0, 0, 0, 0);

            try
            {
                string line;
                StreamReader sr = new StreamReader(path);

                while ((line = sr.ReadLine()) != null)
                {
                    string[] parts = line.Split('=');

                    // The key match ignores case. A line without "=" yields a single part, which
                    // cannot match "version", so parts[1] always exists when it is read.
                    if (string.Compare(parts[0], "version", true) == 0)
                    {
                        try
                        {
                            // A later "version" line overrides an earlier one. A value that cannot
                            // be parsed keeps the previous result.
                            versionInfo = new System.Version(parts[1]);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                sr.Close();                
            }
            catch (Exception)
            {
            }

            return versionInfo;
        }

        #endregion
    }
}

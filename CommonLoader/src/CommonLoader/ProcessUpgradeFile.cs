/*
 * Rejects a package whose name lacks a .tar ending, then opens it and reads only the first tar
 * header; any exception from opening or reading becomes a failure message. Each failure sets
 * MyMessage and returns false without touching MyIsBetaVersion; success sets the beta flag from
 * the name and writes one log line.
 */
using System;
using System.Formats.Tar;
using System.IO;

namespace CommonLoader
{
    /// <summary>
    /// Validates the firmware package before the update: it must be a readable tar archive with
    /// at least one entry. The archive is sent as it is, so filePath stays unchanged.
    /// </summary>
    public class ProcessUpgradeFile
    {
        public Constants.DCOLUpgradeType MyDCOLUpgradeType { get; private set; } = Constants.DCOLUpgradeType.None;
        public bool MyIsBetaVersion { get; private set; }
        public string MyMessage { get; private set; } = "";

        public bool Process(StreamWriter log, ref string filePath, string fileName, string tempFolder)
        {
            // filePath is the folder and fileName the name inside it: folder /data and name fw.tar
            // give /data/fw.tar.
            string path = Path.Combine(filePath, fileName);
            try
            {
                // Checked on the name alone, ignoring case, so FW.TAR passes and fw.tar.gz fails
                // before any file is opened.
                if (!fileName.EndsWith(".tar", StringComparison.OrdinalIgnoreCase))
                {
                    MyMessage = string.Format("{0} is not a firmware archive (.tar).", fileName);
                    return false;
                }
                using (FileStream stream = File.OpenRead(path))
                using (TarReader reader = new TarReader(stream))
                {
                    // An archive with no entries gives null here; a missing file or an unreadable
                    // header throws and is reported by the catch below.
                    if (reader.GetNextEntry() == null)
                    {
                        MyMessage = string.Format("{0} is empty.", fileName);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                MyMessage = string.Format("Invalid firmware file {0}: {1}", path, ex.Message);
                return false;
            }
            // Any case of "beta" anywhere in the name sets it, e.g. fw_Beta_2.tar.
            MyIsBetaVersion = fileName.IndexOf("beta", StringComparison.OrdinalIgnoreCase) >= 0;
            log.WriteLine(string.Format("Firmware file {0} is valid.", path));
            return true;
        }
    }
}

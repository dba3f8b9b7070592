/*
 * Appends timestamped lines to text log files, keeping one shared instance per path in a static
 * dictionary. FromName builds a path under the user's application-data folder from the nested
 * Settings values. FromPath reuses or creates the instance for that path, marks it Current,
 * ensures its folder exists and moves an oversized file aside. Each write opens the file for
 * append and closes it again, so no handle stays open between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GarviRo.Diagnostics
{
    /// <summary>
    ///   Class that writes its output to the .log file.
    /// </summary>
    public class LogFile : ITraceLog
    {
        public static LogFile Default { get; private set; }
        public static LogFile Current { get; private set; }
        public static ITraceLog Null { get; private set; }

        public string FilePath { get; private set; }

        private LogFile(string filePath)
        {
            FilePath = filePath;
            // Registering here lets FromPath return this same instance later; keys compare
            // exactly, so differently cased paths get separate instances.
            LogFiles[filePath] = this;
        }

        static LogFile()
        {
            // Must precede FromName, because the private constructor adds to this dictionary.
            LogFiles = new Dictionary<string, LogFile>();
            // Uses the Settings values in place when LogFile is first touched, and leaves Current
            // equal to Default.
            Default = FromName(System.DateTime.Today.ToString("yyyyMMdd"));
            Null = new NullLog();
        }

        private static Dictionary<string, LogFile> LogFiles { get; set; }

        /// <summary>
        ///   Create from name (i.e. "ApplicationTrace"
        /// </summary>
        public static LogFile FromName(string name)
        {
            string appDataFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Settings.CompanyName);
            string logFolder = Path.Combine(appDataFolder, Settings.ApplicationName);
            string logPath = Path.Combine(logFolder, name + ".log");

            return FromPath(logPath);
        }

        /// <summary>
        ///   Create from Path (i.e. @"C:\Temp\Test.log"
        /// </summary>
        public static LogFile FromPath(string filePath)
        {
            if (LogFiles.ContainsKey(filePath))
            {
                Current = LogFiles[filePath];
            }
            else
            {
                Current = new LogFile(filePath);
            }

            // Size is checked only here, not on each write, so a file can grow past the limit
            // until the next FromName or FromPath call.
            Current.CheckLogFileOnDisk();
            return Current;
        }

        /// <summary>
        ///   Writes a good looking line to the log
        /// </summary>
        public void WriteLine(string message)
        {
            try
            {
                Log = new StreamWriter(FilePath, true);

                // The invariant long-time pattern gives a prefix such as "14:05:09: ".
                var prefix = string.Format("{0}: ", System.DateTime.Now.ToString("T", DateTimeFormatInfo.InvariantInfo));

                Log.Write(prefix);
                // Each CRLF is followed by the prefix, so every line of a multi-line message is
                // timestamped; lines split by a bare LF get none.
                Log.WriteLine(message.Replace("\r\n", "\r\n" + prefix));
            }
            catch
            {
            }
            finally
            {
                if (Log != null)
                {
                    Log.Close();
                    Log = null;
                }
            }
        }

        /// <summary>
        ///   Writes a good looking line to the log, formatted as such
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            // A bad format string throws here, outside the guarded write.
            WriteLine(string.Format(format, args));
        }

        /// <summary>
        ///   Write a blank line
        /// </summary>
        public void WriteLine()
        {
            WriteLine(string.Empty);
        }

        #region Constants & Variables

        protected StreamWriter Log { get; set; }

        #endregion

        #region Functions

        private void CheckLogFileOnDisk()
        {
            CreateFolderOnDisk();

            bool backupLogFile = false;

            try
            {
                var info = new FileInfo(FilePath);
                // The limit is 200 * 1024 = 204800 bytes; a missing file or a failed size read
                // means no backup.
                backupLogFile = info.Exists && (info.Length > 200 * 1024);
            }
            catch
            {
            }

            if (backupLogFile)
            {
                BackupLogFileOnDisk();
            }
        }

        private void BackupLogFileOnDisk()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    string bakFile = FilePath + ".bak";
                    // Only one backup is kept: Test.log becomes Test.log.bak, replacing any older
                    // one.
                    if (File.Exists(bakFile)) File.Delete(bakFile);

                    File.Move(FilePath, bakFile);
                }
            }
            catch
            {
            }
        }

        private void CreateFolderOnDisk()
        {
            try
            {
                string filePath = Path.GetDirectoryName(FilePath);

                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch
            {
            }
        }
        #endregion

        public static class Settings
        {
            static Settings()
            {
                CompanyName = "Northwind Surveying";
                ApplicationName = "Default";
            }

            public static string CompanyName { get; set; }
            public static string ApplicationName { get; set; }
        }
    }
}

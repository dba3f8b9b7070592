namespace MilaTro.Droid
{
    /// <summary>
    /// Base directory paths for the Android platform.
    /// </summary>
    public static class AndroidDirectoryPaths
    {
        /// <summary>
        /// Name of logging directory for Android platform.
        /// </summary>
        public const string LogsFolderName = "Logs";

        /// <summary>
        /// Name of the log file on Android platform.
        /// </summary>
        public const string LogFileName = "installation-manager-log.txt";

        /// <summary>
        /// Name of the directory for MilaTro of Android platform.
        /// </summary>
        public const string ApplicationDirectoryName = "Installation-Manager";

        /// <summary>
        /// Name of the directory for files downloaded from GNSS receivers that can be easily imported into software like Total Control.
        /// </summary>
        public const string RentaDexLogsFolderName = "RentaDexLogs";

        /// <summary>
        /// Name of the directory where downloaded firmware will be deposited.
        /// </summary>
        public const string TempDownloadsFolderName = "TempDownloads";
    }
}

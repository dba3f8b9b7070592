using System.IO;
using Android.App;
using MilaTro.Core.Application;

namespace MilaTro.Droid
{
    /// <summary>
    /// Provides methods to return the paths of user accessible folders on Android file system.
    /// </summary>
    public class ApplicationPaths : IApplicationPaths
    {
        private string logDirectoryAbsolutePath;
        private string applicationDirectoryName;
        private string logFileName;
        private string rentadexLogDirectoryAbsolutePath;
        private string tempDownloadsAbsolutePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationPaths"/> class.
        /// </summary>
        public ApplicationPaths()
        {
            this.SetVariables();
        }

        /// <summary>
        /// Gets or sets the absolute path to the log folder on Android file storage.
        /// </summary>
        public string LogDirectoryAbsolutePath { get => logDirectoryAbsolutePath; set => logDirectoryAbsolutePath = value; }

        /// <summary>
        /// Gets or sets the application directory name.
        /// </summary>
        public string ApplicationDirectoryName { get => applicationDirectoryName; set => applicationDirectoryName = value; }

        /// <summary>
        /// Gets or sets the log file name.
        /// </summary>
        public string LogFileName { get => logFileName; set => logFileName = value; }

        /// <summary>
        /// Gets or sets the absolute path to the RentaDex log folder on Android file storage.
        /// </summary>
        public string RentaDexLogDirectoryAbsolutePath { get => rentadexLogDirectoryAbsolutePath; set => rentadexLogDirectoryAbsolutePath = value; }

        /// <summary>
        /// Gets or sets the absolute path to the temp downloads folder on Android file storage.
        /// </summary>
        public string TempDownloadsAbsolutePath { get => tempDownloadsAbsolutePath; set => tempDownloadsAbsolutePath = value; }

        /// <summary>
        /// All folders sit under the app's external files directory, in an "Installation-Manager"
        /// subfolder, for example &lt;external files&gt;/Installation-Manager/Logs. These are only
        /// paths; no folder is created here.
        /// </summary>
        private void SetVariables()
        {
            var context = Application.Context;

            // GetExternalFilesDir(null) returns null when shared storage is not available, and
            // then building this path throws during construction.
            this.LogDirectoryAbsolutePath = System.IO.Path.Combine(context.GetExternalFilesDir(null).AbsolutePath, "Installation-Manager", "Logs");
            this.TempDownloadsAbsolutePath = Path.Combine(Application.Context.GetExternalFilesDir(null).AbsolutePath, "Installation-Manager", "TempDownloads");
            // This is only a file name. It is joined with LogDirectoryAbsolutePath elsewhere to
            // form the full log path.
            this.LogFileName = "installation-manager-log.txt";

            this.RentaDexLogDirectoryAbsolutePath = System.IO.Path.Combine(context.GetExternalFilesDir(null).AbsolutePath, "Installation-Manager", "RentaDexLogs");
        }
    }
}

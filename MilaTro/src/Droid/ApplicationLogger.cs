/*
 * Sends log4net output to one appended file, the log folder joined with the log file name, each
 * line carrying date, level, logger name, message and any exception. Logging reaches the file only
 * after ConfigureLogging has attached the appender to the repository of the Log type's assembly.
 */
using System.IO;
using Brimeto.Logging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using MilaTro.Core.Application;

namespace MilaTro.Droid
{
    // The app's log (008's logger over log4net): one file in the application paths' log folder.
    public class ApplicationLogger : IApplicationLogger
    {
        private readonly IApplicationPaths applicationPaths;

        public ApplicationLogger(IApplicationPaths applicationPaths)
        {
            this.applicationPaths = applicationPaths;
        }

        public void ConfigureLogging()
        {
            var layout = new PatternLayout("%date %-5level %logger - %message%newline%exception");
            // ActivateOptions applies the properties set so far; log4net needs it before the
            // layout or appender is used.
            layout.ActivateOptions();
            var appender = new FileAppender
            {
                File = Path.Combine(applicationPaths.LogDirectoryAbsolutePath, applicationPaths.LogFileName),
                AppendToFile = true,
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
        }
    }
}

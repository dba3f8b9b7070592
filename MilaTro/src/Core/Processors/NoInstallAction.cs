/*
 * An IInstallActionable that installs nothing. PerformActions runs a one-second simulated install
 * on the thread pool and reports status, progress at 50 and then 100, and a success result through
 * optional callbacks, each skipped when null. CancelInstalltion sets a flag that makes the task
 * return false, though every report is still sent.
 */
using MilaTro.Core.Models;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Processors.Interfaces;
using System.Threading.Tasks;

namespace MilaTro.Core.Processors
{
    public class NoInstallAction : IInstallActionable
    {
        /// <summary>
        /// Only ever set to true, never reset. After one cancel, every later call on this instance
        /// returns false.
        /// </summary>
        private bool _cancelInstallation;

        public System.Action<string> UpdateActionStatus { get; set; }

        public System.Action<int> UpdateActionProgress { get; set; }

        public System.Action<string, bool> UpdateActionResult { get; set; }
        
        public System.Action CancelInstalltion { get { return CancelInstalltionMethod; } }

        public bool RequiresRequeryOfReceiverInfoAfterInstall
        {
            get
            {
                return false;
            }
        }

        public System.Action<Error> ShowNetworkErrorDialog
        {
            get;
            set;
        }

        private void CancelInstalltionMethod() { _cancelInstallation = true; }

        private async Task<bool> AwaitPerformActions(IInstallEntry installEntry)
        {
            var entry = installEntry as InstallEntry;
            if (UpdateActionStatus != null)
                UpdateActionStatus(string.Format("Installing - {0}", entry.Description?.English));

            if (UpdateActionProgress != null)
                UpdateActionProgress(50);

            // The cancel flag is read only after this delay, so a cancel arriving any time before
            // the return still yields false.
            await Task.Delay(1000);       // Simulate an install time of a second... 

            if (UpdateActionProgress != null)
                UpdateActionProgress(100);

            if (UpdateActionResult != null)
                UpdateActionResult(string.Format("Installed - {0}", entry.Description?.English), true);

            return _cancelInstallation ? false : true ;
        }

        public Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
        {
            // Task.Run with an async lambda returns the unwrapped Task<bool>. The callbacks
            // therefore run on a thread-pool thread, not on the caller's thread.
            return Task.Run(() => AwaitPerformActions(installEntry));
        }
    }
}

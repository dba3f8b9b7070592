using System;
using System.Threading.Tasks;
using System.Linq;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Processors.Interfaces;
using MilaTro.Core.Models;
using MvvmCross.Plugin.Messenger;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Models.Enums;
using MilaTro.Droid.Views;

namespace MilaTro.Core.Processors
{
	public class GenericInstallEntryProcessor : IInstallEntryProcessor 
	{
#region Delegates
		public Action<string> UpdateStatus { get; set; }
		public Action<int> UpdateProgress { get; set; }
		public Action<string, bool> UpdateResult { get; set; }
		public Action<Core.Models.Error> ShowNetworkErrorDialog {get;set; }
		public Action<int> UpdateCurrentInstallationIndex;
		/// <summary>
		/// Each read returns a new delegate. It sets the abort flag, cancels the action running at
		/// that moment and publishes AbortMessage so other listeners can stop too.
		/// </summary>
		public Action CancelInstallation {get{ return () => {
				abort = true;
				if (this.UpdateCurrentActionCancel != null) {
					UpdateCurrentActionCancel ();
				}
				m.Publish(new AbortMessage(this));
			};
			}
        }
        #endregion

        #region Private vars
        private string downloadServer;
        private string serial;
        private IInstallEntry rootEntry;
        private License license;
        private Action UpdateCurrentActionCancel;
        private Boolean abort = false;
        #endregion

        public BaseView _callingActivity;

        /// <summary>
        /// This is a construct for keeping track of an indexing installation progress
        /// </summary>
        int currentInstallIndex = 0;
		Boolean requireTargetReBoot = false;
		IMvxMessenger m;

		public GenericInstallEntryProcessor (string downloadServer, string serial, IInstallEntry rootEntry, License license)
		{
			this.downloadServer = downloadServer;
			this.rootEntry = rootEntry;
			this.license = license;
			m = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger> ();
			this.serial = serial;
            Console.WriteLine(string.Format("Total selected entries - {0}, Total Compulsory - {1}, Total Out of date - {2}",
				InstallEntry.TotalSelected, InstallEntry.TotalCompulsory, 
				InstallEntry.TotalOutOfDate));
		}

		/// <summary>
		/// Executes iteration of installEntry tree, then performs installation of it's children
		/// </summary>
		public async void ExecuteTree ()
        {
			// The counters are reset on each run, so the index shown to the user starts from 1
			// every time.
			currentInstallIndex = 0;
			requireTargetReBoot = false;
			abort = false;

			// Pass one installs every non-apkload entry and pass two only apkload entries, so app
			// packages always go in after the other items. The apk pass runs only if the first
			// pass fully succeeded.
			Boolean result = await PerformInstall (rootEntry, false);
			if (result) {
				result = await PerformInstall (rootEntry, true);
			}

			UpdateResult?.Invoke ("Completed installation of packages - " + result.ToString(), result);
			// Device information is requested again only after both passes end, even when several
			// actions asked for a reboot.
			if (requireTargetReBoot) {
				m.Publish (new RequeryReceiverInformationMessage (this));
			}
		}

        /// <summary>
        /// Performs recursive iteration pass to perform installation of InstallEntries
        /// Bool parameter - indicates to either only perform "apkload" actions OR everything else
        /// </summary>
        private async Task<Boolean> PerformInstall (IInstallEntry installEntry, Boolean installApk)
		{
			Boolean result = true;
			if (installEntry == null)
				throw new ArgumentNullException ("Root section should not be null");
			foreach (var entry in installEntry.Children) {
				if (abort) {
					// Only the entry reached when the abort is noticed is marked interrupted;
					// entries after it keep their current state.
					entry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
					return false;
				}

                /** 
                 *  A selected, compulsory or out of date entry without children is checked directly,
                 *  unless its state is "JUST_INSTALLED", "UPTO_DATE" or "DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED"
                 */
                if ((entry.Selected || entry.Compulsory || entry.OutOfDate) &&
                    !(entry.Children != null && entry.Children.Any () || 
                    (entry.CurrentInstallEntryState == InstallationState.JUST_INSTALLED || 
                        entry.CurrentInstallEntryState == InstallationState.UPTO_DATE ||
                        entry.CurrentInstallEntryState == InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED))) {
					
					// A leaf whose EntryType is not 0, or whose apkload flag does not match this
					// pass, is skipped, so each leaf is installed in exactly one of the two
					// passes.
					if (entry.EntryType != 0 || EntryIsAPKInstall (entry as InstallEntry) != installApk) {
						continue;
					}
					result = await CheckInstalledFile (entry);
				} else if (entry.Children != null && entry.Children.Any ()) {
					// Children are installed before their parent. The parent's own actions run
					// only when every child succeeded and the parent belongs to this pass.
					result = await PerformInstall (entry, installApk);
					if (result) {
						if (EntryIsAPKInstall (entry as InstallEntry) != installApk) {
							continue;
						}
						result = await CheckInstalledFile (entry);
					}
				} else if (entry.Compulsory || entry.Selected || entry.OutOfDate) {
					if (EntryIsAPKInstall (entry as InstallEntry) != installApk) {
						continue;
					}
					result = await CheckInstalledFile (entry);
				}

				// The first failure stops this level and propagates up as false, so later siblings
				// and parents are not attempted.
				if (!result) {
					break;
				}
			}
			return result;
		}

#region a) Different device types may need different actions to perform

		/// <summary>
		/// Try to figure out what should be perform action to install entry
		/// Return an instance of <see cref="IInstallActionable"/> implementation, this object will contain Perform() and other methods to perform installation
		/// </summary>
		/// <param name="installEntry"></param>
		public IInstallActionable PickActionForEntry(InstallEntry installEntry) {

			string action = null;
			// The first action in the list decides the handler. An entry with no actions only gets
			// a handler when its Binaries type is receiver_composite_key.
			if (installEntry.Files.Count > 0) {
				action = installEntry.Files [0].action;
			} else if (installEntry.TargetVersionLocation != null) {
				if (installEntry.TargetVersionLocation.type.Equals ("receiver_composite_key")) {
					action = installEntry.TargetVersionLocation.type;
				}
			}

			// apkload, unzip, copy and copywithrenameduplicate all share MultiTypeInstallAction;
			// the pass split above relies only on apkload.
			if (action == "apkload"
                || action == "unzip"
                || action == "copy"
                || action == "copywithrenameduplicate"
                ) {
                var packageManager = MvvmCross.Mvx.IoCProvider.Resolve<IPackageManager>();
				return new MultiTypeInstallAction(packageManager, downloadServer, serial);
            } else if ("receiver_composite_key" == action) {
                return new RentaDexDeviceOptionInstallAction(license);
            } else if (action == "spxfirmwareload") {
                return new RentaDexDeviceFirmwareAction(downloadServer, serial);
            } else {
                // In case action is not recognized, return NoInstall Action
                return new NoInstallAction ();
            }
        }
#endregion


        /// <summary>
        /// Check if InstallEntry is a APK package install
        /// </summary>
        /// <param name="installEntry"></param>
        public Boolean EntryIsAPKInstall(InstallEntry installEntry) {
            if (installEntry != null && installEntry.Files.Count > 0 && installEntry.Files[0].action == "apkload") {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Perform the actual install of an item and update its installation state
        /// </summary>
        /// <param name="installableEntry"></param>
        private async Task<Boolean> InstallPackage(IInstallEntry installableEntry) {
			bool retVal = await PerformAction (installableEntry);

			if (retVal) {
				// JUST_INSTALLED stops this entry from being installed again in the second pass.
				installableEntry.CurrentInstallEntryState = InstallationState.JUST_INSTALLED;
				if (!abort) {
					UpdateStatus?.Invoke ("Successfully installed package");
				}
			} else {
				installableEntry.CurrentInstallEntryState = InstallationState.INSTALLATION_INTERRUPTED;
			}
			return retVal;
		}


        /// <summary>
        /// Perform the actions of an item with the <see cref="IInstallActionable"/> picked for it
        /// </summary>
        /// <param name="installableEntry"></param>
        private async Task<Boolean> PerformAction(IInstallEntry installableEntry) {
			IInstallActionable installActionable = PickActionForEntry (installableEntry as InstallEntry);

            // Status and progress callbacks are dropped once abort is set, so the user does not
            // see messages after cancelling.
            installActionable.UpdateActionStatus += (text) =>
            {
                if (!abort) {
                    UpdateStatus?.Invoke (text);
                }
            };

            installActionable.UpdateActionResult += (text, successful) =>
            {
                if (!abort) {
                    UpdateStatus?.Invoke (text);
                }
                // A reboot need from any action sticks for the whole run, because the flag is
                // OR-ed and is only cleared when ExecuteTree starts.
                requireTargetReBoot |= installActionable.RequiresRequeryOfReceiverInfoAfterInstall;
            };

            installActionable.UpdateActionProgress += (progress) => {   if (!abort) { UpdateProgress?.Invoke (progress); } };

            installActionable.ShowNetworkErrorDialog += ShowNetworkErrorDialog;

            // This keeps only the latest action's cancel hook; CancelInstallation cancels the
            // action that is running now.
            UpdateCurrentActionCancel = installActionable.CancelInstalltion;

            return await installActionable.PerformActions(installableEntry, false);
		}


        /// <summary>
        /// Check if InstallEntry file already installed, if no - try to install it with InstallPackage
        /// </summary>
        /// <param name="installableEntry"></param>
        private async Task<Boolean> CheckInstalledFile (IInstallEntry installableEntry) {

			// The same filters are repeated here because parent entries reach this method without
			// having passed the leaf checks in PerformInstall.
			if (installableEntry.EntryType != 0)
				return true;

			if (!installableEntry.Compulsory &&
				!installableEntry.Selected &&
				!installableEntry.OutOfDate)
				return true;

			if (installableEntry.CurrentInstallEntryState == InstallationState.UPTO_DATE ||
				installableEntry.CurrentInstallEntryState == InstallationState.DOWNGRADE_NEWER_VERSION_ALREADY_INSTALLED)
				return true;

			// The index increases only for entries that actually go on to install. For example,
			// skipping two up-to-date leaves and then installing a third reports index 1.
			UpdateCurrentInstallationIndex (++currentInstallIndex);
			UpdateStatus (installableEntry.Display);
			UpdateProgress (0);

			return await InstallPackage (installableEntry);
		}
	}
}

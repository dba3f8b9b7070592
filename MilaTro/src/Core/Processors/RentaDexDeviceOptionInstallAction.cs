/*
 * Installs a license's option key on a receiver through a RentaDex operation and passes its
 * status, progress and result to callbacks the caller sets. PerformActions maps the license to a
 * composite key, then InstallOption starts the operation and awaits its boolean outcome.
 * Cancelling sets an abort flag that InstallOption checks before starting. While an operation is
 * marked active, cancelling also calls CancelOperation. SetInstallResult clears that active mark.
 */
using System.Threading.Tasks;
using MvvmCross;
using MilaTro.Core.Application;
using MilaTro.Core.DeviceManagement;
using MilaTro.Core.Models.DeviceOperation;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Models;

namespace MilaTro.Core.Processors
{
	public class RentaDexDeviceOptionInstallAction : Interfaces.IInstallActionable
	{
		private readonly License license;

		private bool abortInstallAction = false;
		private readonly string logFilePath;

		public System.Action<string> UpdateActionStatus { get; set; }

		public System.Action<int> UpdateActionProgress { get; set; }

		public System.Action<string, bool> UpdateActionResult { get; set; }

		public System.Action CancelInstalltion { get { return new System.Action(CancelInstalltionAction); } }

		public bool RequiresRequeryOfReceiverInfoAfterInstall { get { return true; } }

		public System.Action<Core.Models.Error> ShowNetworkErrorDialog { get; set; }

		private bool activeOperation = false;

		void CancelInstalltionAction()
		{
			// Set first so that a later InstallOption call returns false instead of starting an
			// operation.
			this.abortInstallAction = true;

			if (this.activeOperation)
			{
				RentaDexReceiverOperation<object, object> rentadexOperation = new RentaDexReceiverOperation<object, object>(); //Using dummy types to call the cancel operation
				rentadexOperation.CancelOperation();
			}
		}

		public RentaDexDeviceOptionInstallAction(License license)
		{
			this.license = license;
			// The log directory is resolved once, through the MvvmCross IoC container, and reused
			// for every install.
			logFilePath = Mvx.IoCProvider.Resolve<IApplicationPaths>().RentaDexLogDirectoryAbsolutePath;
		}

		public async Task<bool> PerformActions(IInstallEntry installEntry, bool forceInstallAction)
		{
			if (license == null)
			{
				throw new System.ArgumentNullException("Require a license to apply option key");
			}

			// The key is built from the license alone; no receiver is passed.
			string compositeOptionKey = new Models.ReceiverOptionToKeyMapper(license).GetKeyForReceiver(null, true);

			return await InstallOption(compositeOptionKey, logFilePath); ;
		}

		public async Task<bool> InstallOption(string compositeKey, string logFilePath)
		{
			//Check if we have aborted install action
			if (abortInstallAction)
			{
				return false;
			}

			// A null key returns false without starting an operation.
			if (compositeKey != null)
			{
				RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexOperationResult> rentadexOption = new RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexOperationResult>();

				rentadexOption.StatusCallback += UpdateStatus;
				rentadexOption.ProgressCallback += UpdateProgress;
				rentadexOption.ResultCallback += SetInstallResult;

				// Set before awaiting so that a cancel during SetOption reaches CancelOperation.
				activeOperation = true;

				var result = await rentadexOption.SetOption(compositeKey, logFilePath);

				return result;
			}

			return false;
		}

		private void UpdateStatus(RentaDexStatusInfo status)
		{
			// Each callback is optional; when it is unset, the update is dropped.
			if (UpdateActionStatus == null)
			{
				return;
			}
			UpdateActionStatus(status.StatusString);
		}

		private void UpdateProgress(int progress)
		{
			if (UpdateActionProgress == null)
			{
				return;
			}
			UpdateActionProgress(progress);
		}

		private void SetInstallResult(RentaDexOperationResult result)
		{
			if (UpdateActionResult != null)
			{
				// Success means the error code is exactly the string "0"; the error string is
				// passed either way.
				UpdateActionResult(result.ErrorString, result.ErrorCode.Equals("0"));
			}

			activeOperation = false;
		}
	}
}

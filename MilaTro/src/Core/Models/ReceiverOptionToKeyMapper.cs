/*
 * Tracks which receiver option keys in a license are installed on the device, and answers lookups
 * for those keys. The constructor checks the license, resolves the log directory used by device
 * operations, and caches whether the license carries usable keys. CheckForInstallationStatusOfKeys
 * queries the composite key first, through a device operation whose result callback writes the
 * outcome onto the receiver. Individual keys are queried only when the composite key is not
 * installed. GetKeyForReceiver and GetInstalledStatusForKey depend on the cached flag, so they
 * return null or false when keys are unavailable.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brimeto.Logging;
using MilaTro.Core.Application;
using MilaTro.Core.DeviceManagement;
using MilaTro.Core.DeviceManagement.Interfaces;
using MilaTro.Core.Models.DeviceOperation;

namespace MilaTro.Core.Models
{
    public class ReceiverOptionToKeyMapper
    {
        /// <summary>
        /// Set once in the constructor from AreKeysAvailable, and the getters read it instead of
        /// rechecking. Later changes to the license's receiver are not seen unless this public
        /// field is reassigned.
        /// </summary>
        public bool arekeysAvailable;
        License license;
        string DestinationFileName;

        public ReceiverOptionToKeyMapper(License license)
        {
            if (license == null)
            {
                throw new ArgumentException("The value of license parameter is null");
            }

            this.license = license;
            var applicationPaths = MvvmCross.Mvx.IoCProvider.Resolve<IApplicationPaths>();
            // This directory is passed as the destination to every IsOptionInstalled call made by
            // this class.
            DestinationFileName = applicationPaths.RentaDexLogDirectoryAbsolutePath;
            arekeysAvailable = AreKeysAvailable();
        }

        private void ApplyCompositeResult(RentaDexIsOptionInstalledResult result, Receiver receiver, bool logResult)
        {
            // Only the exact string "True" counts as installed; "true" or any other value yields
            // false.
            var installed = result.OptionUpToDate.Equals("True");
            if (logResult)
            {
                Log.Instance(this).TraceFormat("{0}, {1}", "Composite key",
                    (installed ? "Installed" : "Not Installed"));
            }
            // The receiver is marked checked even when the composite key is not installed, so any
            // later CheckForInstallationStatusOfKeys call skips all device queries.
            receiver.OptionKeysHaveBeenChecked = true;
            receiver.CompositeOptionKeyIsInstalled = installed;
        }

        private void ApplyKeyResult(RentaDexIsOptionInstalledResult result, OptionKey key, bool logResult)
        {
            var installed = result.OptionUpToDate.Equals("True");
            if (logResult)
            {
                Log.Instance(this).TraceFormat("{0}, {1}", key.name,
                    (installed ? "Installed" : "Not Installed"));
            }
            key.IsInstalled = installed;
        }

        /// <summary>
        /// Asynchronous procedure to check installation status of option keys installed
        /// </summary>
        /// <returns></returns>
        public async Task CheckForInstallationStatusOfKeys()
        {
            // Check for composite key installation
            if (license != null
                && license.receiver != null
                && !license.receiver.OptionKeysHaveBeenChecked)
            {
                // The loop below reads CompositeOptionKeyIsInstalled, which is written by this
                // operation's result callback.
                await CheckCompositeKey(license.receiver, true);
               
                // Check for individual option key installation
                foreach (var value in license.receiver.optionKeys.optionKey)
                {
                    // If the composite key is installed, every individual key is marked installed
                    // without querying the device. Otherwise each key is queried in turn, awaiting
                    // one before starting the next.
                    if (license.receiver.CompositeOptionKeyIsInstalled)
                        value.IsInstalled = true;
                    else
                        await CheckOptionKey(value, true);
                }
            }
        }

        /// <summary>
        /// Asynchronous procedure to check composite key installation
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="logResult"></param>
        /// <returns></returns>
        private async Task<bool> CheckCompositeKey(Receiver receiver, bool logResult)
        {
            // A new operation is created for each check, so its result callback updates only this
            // receiver. The progress and status handlers do nothing.
            IDeviceOperation<RentaDexStatusInfo, RentaDexIsOptionInstalledResult> op = new RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexIsOptionInstalledResult>();
            op.ProgressCallback += pb => { };
            op.StatusCallback += sb => { };
            op.ResultCallback += (result) => ApplyCompositeResult(result, receiver, logResult);
            // The returned bool is IsOptionInstalled's own outcome, not the key's installed state,
            // which arrives through the callback.
            if(await op.IsOptionInstalled(receiver.compositeOptionKey, "Composite key", DestinationFileName) == false)
                return false;
            else
                return true;
        }

       /// <summary>
       /// Asynchronous procedure to check option key installation
       /// </summary>
       /// <param name="key"></param>
       /// <param name="logResult"></param>
       /// <returns></returns>
        private async Task<bool> CheckOptionKey(OptionKey key, bool logResult)
        {
            IDeviceOperation<RentaDexStatusInfo, RentaDexIsOptionInstalledResult> op = new RentaDexReceiverOperation<RentaDexStatusInfo, RentaDexIsOptionInstalledResult>();
            op.ProgressCallback += pb => { };
            op.StatusCallback += sb => { };
            // The callback is bound to this key, so ApplyKeyResult sets IsInstalled on the key
            // that was queried.
            op.ResultCallback += (result) => ApplyKeyResult(result, key, logResult);
            if(await op.IsOptionInstalled(key.key, key.name, DestinationFileName) == false)
                return false;
            else
                return true;
        }

        /// <summary>
        /// With composite left true, the composite key is returned and option_name is ignored.
        /// Otherwise the first key whose name equals option_name exactly, case-sensitively, is
        /// returned. The result is null when there is no match or keys are unavailable.
        /// </summary>
        public string GetKeyForReceiver(string option_name = null, bool composite = true)
        {
            string key = null;
            if (arekeysAvailable)
            {
                if (composite)
                {
                    key =  license.receiver.compositeOptionKey;
                }
                else
                {
                    var option = license.receiver.optionKeys.optionKey.FirstOrDefault(x => x.name.Equals(option_name));
                    if (option != null)
                    {
                        key = option.key;
                    }
                }
            }
            return key;
        }


        public bool GetInstalledStatusForKey(string option_name = null, bool composite = true)
        {
            bool installed = false;

            if (arekeysAvailable)
            {
                // An installed composite key answers true for any option name. For example,
                // suppose the composite key is not installed and option "A" has IsInstalled true.
                // Then composite=false with "A" gives true, while composite=true gives false.
                installed = license.receiver.CompositeOptionKeyIsInstalled;
                if (composite == false)
                {
                    if (installed == false)
                    {
                        var option = license.receiver.optionKeys.optionKey.FirstOrDefault(x => x.name.Equals(option_name));
                        if (option != null)
                        {
                            installed = option.IsInstalled;
                        }
                    }
                }
            }
            return installed;
        }

        /// <summary>
        /// Method to check if the options are available in license obtained
        /// </summary>
        /// <returns></returns>
        public bool AreKeysAvailable()
        {
            if (license.receiver != null
                && license.receiver.compositeOptionKey != null
                && license.receiver.optionKeys != null
                && license.receiver.optionKeys.optionKey != null)
            {
                // An empty key list counts as unavailable, so GetKeyForReceiver and
                // GetInstalledStatusForKey return null or false for it.
                if (license.receiver.optionKeys.optionKey.Count > 0)
                    return true;
            }

            return false;
        }
    }
}

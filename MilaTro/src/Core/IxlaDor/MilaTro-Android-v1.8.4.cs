/*
 * Handles Android-side sign-in and receiver install checks, and downloads and flashes receiver
 * firmware. AuthenticationHelper runs an interactive token request and returns the outcome, either
 * a token or a localised error, inside a WebServiceResult. It keeps the context so a later logout
 * can use it. Two ILatestVersionChecker classes decide whether an install entry is needed: one
 * compares a firmware version stored in shared preferences with the entry's version, and the other
 * asks a key mapper for licence or composite-key status. RentaDexDeviceFirmwareAction downloads an
 * entry's first file, flashes it to the receiver, and passes status, progress and result to
 * delegates set by the caller.
 */
namespace MilaTro.Core.IxlaDor {
    public class AuthenticationHelper {
        private global::IxlaDor.AuthenticationContext _authenticationContext;
        private MilaTro.Core.Utils.Interfaces.ILanguageLocaliser _localiser;

        public AuthenticationHelper() {
            // Both logging switches are raised to Information level each time a helper is
            // constructed.
            global::IxlaDor.Logging.Switch.Level = System.Diagnostics.SourceLevels.Information;
            Brimeto.WebUI.Logging.Switch.Level = System.Diagnostics.SourceLevels.Information;
            _localiser = MvvmCross.Mvx.IoCProvider.Resolve<MilaTro.Core.Utils.Interfaces.ILanguageLocaliser>();
        }

        public System.Threading.Tasks.Task<MilaTro.Core.Models.WebServiceResult<global::IxlaDor.AuthenticationResult>> GetAccessTokenAsync(Android.App.Activity activity) {
            // The async lambda is wrapped in a Func and invoked at once, so the caller gets its
            // running Task. The three exception types caught below end up in the returned result,
            // while any other exception faults the Task.
            return new System.Func<System.Threading.Tasks.Task<MilaTro.Core.Models.WebServiceResult<global::IxlaDor.AuthenticationResult>>>(async () => {
                var result = new MilaTro.Core.Models.WebServiceResult<global::IxlaDor.AuthenticationResult>();
                // Each call builds a new context with an empty token cache and replaces the stored
                // one, so LogOutFromTID only ever acts on the most recent sign-in.
                _authenticationContext = new global::IxlaDor.AuthenticationContext(AuthenticationParams.clientCredential, new global::IxlaDor.TokenCache()) {
                    AuthorityUri = new System.Uri("https://id.brimeto.com/oauth/", System.UriKind.Absolute), Parameters = new global::IxlaDor.Parameters(activity),
                };
                try {
                    result.Result = await _authenticationContext.AcquireTokenAsync(new global::IxlaDor.InteractiveAuthenticationRequest {
                        Language = "en-US",
                        Scope = "openid Installation-Manager",
                    }, default(System.Threading.CancellationToken)).ConfigureAwait(continueOnCapturedContext: false);
                } catch (System.Threading.Tasks.TaskCanceledException) {
                    // Cancelling the interactive sign-in gives a localised sign-in-failed error
                    // and leaves Result null.
                    result.Error = new MilaTro.Core.Models.Error {
                        Name = _localiser.TIDSignInFailed, Message = _localiser.UserCanceledLoginMsg,
                    };
                } catch (global::IxlaDor.AuthenticationException e) {
                    // Only the invalid_grant code sets an Error. An AuthenticationException with
                    // any other code returns a result with both Result and Error unset.
                    if (e.ErrorCode == "invalid_grant") {
                        result.Error = new MilaTro.Core.Models.Error {
                            Name = _localiser.TIDSignInFailed,
                            Message = _localiser.UserValidationFailed,
                        };
                    }
                } catch (global::IxlaDor.TokenRefreshException ex) {
                    // A failed refresh still returns the expired token as Result with no Error, so
                    // callers see it the same way as a success.
                    result.Result = ex.ExpiredToken;
                }

                return result;
            })();
        }

        /// <summary>
        /// GetAccessTokenAsync must have run first, because the context field stays null until
        /// then.
        /// </summary>
        public void LogOutFromTID() {
            // The logout task is started but not awaited, and the cache is cleared straight after
            // it starts.
            _authenticationContext.LogoutAsync(authenticationResult: null, cancellationToken: default);
            _authenticationContext.TokenCache.Clear();
        }
    }
}

/// <summary>
/// Reads the installed firmware version from shared preferences and compares it with the version an
/// install entry offers.
/// </summary>
internal class FirmwareVersionChecker : ILatestVersionChecker {
    private MilaTro.Core.Utils.Interfaces.ILanguageLocaliser _localiser;
    private MilaTro.Core.Utils.Interfaces.IPlatformSupport _platformSupport;
    private string _identifier;

    public FirmwareVersionChecker(MilaTro.Core.Utils.Interfaces.ILanguageLocaliser localiser, MilaTro.Core.Utils.Interfaces.IPlatformSupport platformSupport, string identifier) {
        // Only platformSupport is checked here; the localiser is used only when the stored version
        // is empty.
        if (platformSupport == null) throw new System.ArgumentNullException(paramName: "The value of platformSupport is null");
        _localiser = localiser;
        _platformSupport = platformSupport;
        _identifier = identifier;
    }

    public void SetCurrentVersion(MilaTro.Core.Models.InstallEntry installEntry) {
        if (installEntry == null) throw new System.ArgumentNullException(paramName: "The value of installEntry is null");
        // The entry is not used for the read itself, so every entry gets the same value stored
        // under "MB2".
        installEntry.CurrentVersion = _platformSupport.ReadFirmwareVersionFromSharedPreference("MB2");
        // A null or empty stored value is shown as the localised NotInstalled text.
        if (string.IsNullOrEmpty(installEntry.CurrentVersion)) {
            installEntry.CurrentVersion = _localiser.NotInstalled;
        }
    }

    /// <summary>
    /// Returns the raw stored value without the NotInstalled substitution, so comparisons see the
    /// actual string, which may be empty.
    /// </summary>
    public string GetCurrentVersion(MilaTro.Core.Models.InstallEntry installEntry) {
        if (installEntry == null) throw new System.ArgumentNullException(paramName: "The value of installEntry is null");
        return _platformSupport.ReadFirmwareVersionFromSharedPreference("MB2");
    }

    /// <summary>
    /// forceInstall does not change the outcome, and isInstallable is always true.
    /// </summary>
    public bool IsNewInstallAvailable(MilaTro.Core.Models.InstallEntry installEntry, bool forceInstall, out bool isInstallable, out bool isInstalledVersionNewer) {
        isInstallable = true;
        var comparison = MilaTro.Core.Utils.VersionComparer.CheckIfNewerVersionIsAlreadyInstalled(GetCurrentVersion(installEntry), installEntry.Version);
        // Only the sign of the comparer's result matters. A positive value sets
        // isInstalledVersionNewer, a negative value means a newer install is available, and zero
        // reports neither.
        isInstalledVersionNewer = comparison > 0;
        return comparison < 0;
    }
}

/// <summary>
/// Decides install state from receiver keys rather than from version numbers.
/// </summary>
internal class ReceiverInstallChecker : ILatestVersionChecker {
    private MilaTro.Core.Models.ReceiverOptionToKeyMapper _keyMapper;

    public void SetCurrentVersion(MilaTro.Core.Models.InstallEntry installEntry) {
        // The out flags are ignored; only whether an install is still available decides the text.
        if (!IsNewInstallAvailable(installEntry, false, out var isInstallable, out var isInstalledVersionNewer)) {
            // Fixed English strings are stored here, unlike the localised text used by
            // FirmwareVersionChecker.
            installEntry.CurrentVersion = "Installed";
            return;
        }

        installEntry.CurrentVersion = "Not Installed";
    }

    public ReceiverInstallChecker(MilaTro.Core.Models.ReceiverOptionToKeyMapper keyMapper) {
        _keyMapper = keyMapper;
    }

    public bool IsNewInstallAvailable(MilaTro.Core.Models.InstallEntry installEntry, bool forceInstall, out bool isInstallable, out bool isInstalledVersionNewer) {
        isInstallable = true;
        isInstalledVersionNewer = false;
        // Composite-key entries query the mapper with an empty key and a true flag, while licence
        // entries pass the location's Value and false. With no mapper, both cases count as
        // available, so the entry shows "Not Installed".
        if (installEntry.TargetVersionLocation.type.Equals("receiver_composite_key")) {
            return _keyMapper == null || !_keyMapper.GetInstalledStatusForKey("", true);
        }

        if (installEntry.TargetVersionLocation.type.Equals("receiver_license")) {
            return _keyMapper == null || !_keyMapper.GetInstalledStatusForKey(installEntry.TargetVersionLocation.Value, false);
        }

        // Any other location type always reports an install as available.
        return true;
    }
}

namespace MilaTro.Core.Processors {
    /// <summary>
    /// Downloads a firmware package for one receiver serial and flashes it, reporting through the
    /// delegates below.
    /// </summary>
    public class RentaDexDeviceFirmwareAction : MilaTro.Core.Processors.Interfaces.IInstallActionable {
        private string _downloadserver;
        private string _serial;
        private string _outputDirectory;
        private MilaTro.Core.Utils.Interfaces.ILanguageLocaliser _localizer;
        private System.Action<string> _updateActionStatus;
        private System.Action<int> _updateActionProgress;
        private System.Action<string, bool> _updateActionResult;
        private System.Action<MilaTro.Core.Models.Error> _showNetworkErrorDialog;
        /// <summary>
        /// Only ever set to true, so once this instance is cancelled, later PerformActions calls do
        /// nothing and return false.
        /// </summary>
        private bool _cancelInstallation;
        /// <summary>
        /// Set just before flashing starts and cleared when the device reports a result. It decides
        /// whether cancelling must also stop the device operation.
        /// </summary>
        private bool _isDeviceUpdateInProgress;

        public System.Action<string> UpdateActionStatus {
            get => _updateActionStatus;
            set => _updateActionStatus = value;
        }

        public System.Action<int> UpdateActionProgress {
            get => _updateActionProgress;
            set => _updateActionProgress = value;
        }

        public System.Action<string, bool> UpdateActionResult {
            get => _updateActionResult;
            set => _updateActionResult = value;
        }

        /// <summary>
        /// Each read returns a new delegate. Invoking it sets the cancel flag and, while flashing
        /// is running, calls CancelOperation on a newly created receiver operation.
        /// </summary>
        public System.Action CancelInstalltion => () => {
            _cancelInstallation = true;
            if (_isDeviceUpdateInProgress) {
                MilaTro.Core.DeviceManagement.Interfaces.IDeviceOperation<object, object> deviceOperation = new MilaTro.Core.DeviceManagement.RentaDexReceiverOperation<object, object>();
                deviceOperation.CancelOperation();
            }
        };

        /// <summary>
        /// Always true, so callers reread receiver information after this action.
        /// </summary>
        public bool RequiresRequeryOfReceiverInfoAfterInstall => true;

        public System.Action<MilaTro.Core.Models.Error> ShowNetworkErrorDialog {
            get => _showNetworkErrorDialog;
            set => _showNetworkErrorDialog = value;
        }

        public RentaDexDeviceFirmwareAction(string downloadServer, string serial) {
            _downloadserver = downloadServer;
            MilaTro.Core.Application.IApplicationPaths paths = MvvmCross.Mvx.IoCProvider.Resolve<MilaTro.Core.Application.IApplicationPaths>();
            // Device logs from the update are written to this directory.
            _outputDirectory = paths.RentaDexLogDirectoryAbsolutePath;
            _localizer = MvvmCross.Mvx.IoCProvider.Resolve<MilaTro.Core.Utils.Interfaces.ILanguageLocaliser>();
            _serial = serial;
        }

        public System.Threading.Tasks.Task<bool> PerformActions(MilaTro.Core.Models.Interfaces.IInstallEntry installEntry, bool forceInstallAction) {
            return new System.Func<System.Threading.Tasks.Task<bool>>(async () => {
                var result = false;
                if (installEntry == null) throw new System.ArgumentNullException(paramName: "InstallEntry cannot be null");
                var entry = (installEntry as MilaTro.Core.Models.InstallEntry);
                // At least one file is required, and only the first one is used.
                if (entry.Files.Count < 1) throw new System.ArgumentNullException(paramName: "Firmware package name not found");

                // A cancellation requested before this point skips all work and returns false.
                if (!_cancelInstallation) {
                    var packageVersionStructure = entry.Files[0].name;
                    var filename = System.IO.Path.GetFileName(path: packageVersionStructure);
                    UpdateActionStatus?.Invoke(obj: string.Format(format: _localizer.DownloadingFile, arg0: filename));
                    var service = new MilaTro.Core.WebServices.PackageListDownloadWebService<string>(serverUri: _downloadserver);
                    // Download progress goes through the same ProgressCallback as flashing, so the
                    // caller's progress delegate receives both phases.
                    var fWPackage = await service.DownloadInstallEntryFromServer(restClient: new MilaTro.Core.WebServices.RestClient(), filename: packageVersionStructure, serial: _serial, progressCallback: ProgressCallback);

                    if (fWPackage != null && fWPackage.Result != null && !_cancelInstallation) {
                        var file = fWPackage.Result;
                        // The downloaded path is split at its last slash, so "fw/rx/1.2" gives
                        // folder "fw/rx" and file "1.2". A path with no slash makes Substring
                        // throw.
                        var nameOnly = file.Substring(0, file.LastIndexOf('/'));
                        var versionOnly = file.Substring(startIndex: file.LastIndexOf('/') + 1);
                        MilaTro.Core.DeviceManagement.Interfaces.IDeviceOperation<MilaTro.Core.Models.DeviceOperation.RentaDexStatusInfo, MilaTro.Core.Models.DeviceOperation.RentaDexOperationResult> deviceOperation = new MilaTro.Core.DeviceManagement.RentaDexReceiverOperation<MilaTro.Core.Models.DeviceOperation.RentaDexStatusInfo, MilaTro.Core.Models.DeviceOperation.RentaDexOperationResult>();
                        // The handlers are attached before the update starts, so every status,
                        // progress and result event is passed on to the caller.
                        deviceOperation.StatusCallback += StatusCallback;
                        deviceOperation.ProgressCallback += ProgressCallback;
                        deviceOperation.ResultCallback += ResultCallback;
                        _isDeviceUpdateInProgress = true;
                        // The returned bool becomes the method's result, while the outcome text
                        // arrives separately through ResultCallback.
                        result = await deviceOperation.UpdateReceiverFirmware(filePath: nameOnly, fileName: versionOnly, logFilePath: _outputDirectory);
                    } else {
                        // A network error shows the dialog and returns false without calling
                        // UpdateActionResult.
                        if (fWPackage != null && fWPackage.Error != null) {
                            ShowNetworkErrorDialog?.Invoke(obj: fWPackage.Error);
                            result = false;
                            if (!result) return false;
                        }

                        // Reached for a null package, a missing result, or a cancellation that
                        // arrived during the download; the message is a fixed English string.
                        UpdateActionResult?.Invoke(arg1: "Firmware Update Failed", arg2: false);
                        result = false;
                    }
                }

                return result;
            })();
        }

        private void StatusCallback(MilaTro.Core.Models.DeviceOperation.RentaDexStatusInfo status) {
            UpdateActionStatus?.Invoke(obj: status.StatusString);
        }

        private void ProgressCallback(int percentage) {
            UpdateActionProgress?.Invoke(obj: percentage);
        }

        private void ResultCallback(MilaTro.Core.Models.DeviceOperation.RentaDexOperationResult operationResult) {
            // Success is reported only when ErrorCode equals "0", together with ErrorString. For
            // example, "0" gives true and "17" gives false.
            UpdateActionResult?.Invoke(arg1: operationResult.ErrorString, arg2: operationResult.ErrorCode.Equals(value: "0") ? true : false);
            // Clearing the flag here means a later cancel no longer tries to stop a device
            // operation.
            _isDeviceUpdateInProgress = false;
        }
    }
}

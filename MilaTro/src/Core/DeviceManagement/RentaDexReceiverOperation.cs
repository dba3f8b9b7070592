using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using RentaDex;
using Brimeto.Logging;
using MilaTro.Core.DeviceManagement.Interfaces;
using MilaTro.Core.Models.DeviceOperation;

namespace MilaTro.Core.DeviceManagement
{
    /// <summary>
    /// RentaDex receiver operation manager class.
    /// </summary>
    /// <typeparam name="TStatusInfo">Type of status.</typeparam>
    /// <typeparam name="TResultInfo">Type of result information.</typeparam>
    public class RentaDexReceiverOperation<TStatusInfo, TResultInfo> : IDeviceOperation<TStatusInfo, TResultInfo>
        where TStatusInfo : class
        where TResultInfo : class
    {
        /// <summary>
        /// Holds the pending task for the latest IsOptionInstalled, SetOption or
        /// UpdateReceiverFirmware call. Each of those calls replaces it, so only one such operation
        /// can be awaited at a time; a second call leaves the earlier task without a result.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;
        private RentaDex.RentaDexOperations rentaDexOperations;

        /// <summary>
        /// Initializes a new instance of the <see cref="RentaDexReceiverOperation{TStatusInfo, TResultInfo}"/> class.
        /// </summary>
        public RentaDexReceiverOperation()
        {
            this.rentaDexOperations = new RentaDexOperations();
            // The RentaDex events are wired once for the life of this object and go to whatever
            // callbacks are set when an event fires, so callbacks may be set or changed after
            // construction.
            this.rentaDexOperations.OnReportProgress += this.PxOperations_OnReportProgress;
            this.rentaDexOperations.OnReportStatus += this.PxOperations_OnReportStatus;
            this.rentaDexOperations.OnReportResult += this.PxOperations_OnReportResult;
        }

        /// <summary>
        /// Gets or sets the progress callback.
        /// </summary>
        public Action<int> ProgressCallback { get; set; }

        /// <summary>
        /// Gets or sets the status callback.
        /// </summary>
        public Action<TStatusInfo> StatusCallback { get; set; }

        /// <summary>
        /// Gets or sets the result callback.
        /// </summary>
        public Action<TResultInfo> ResultCallback { get; set; }

        /// <summary>
        /// Cancels an ongoing operation.
        /// </summary>
        /// <returns>true if operation has been cancelled else false.</returns>
        /// <remarks>
        /// Typical usage - To cancel an ongoing firmware update or to cancel options installation etc.
        /// </remarks>
        public bool CancelOperation()
        {
            return this.rentaDexOperations.CancelOperation();
        }

        /// <summary>
        /// Gets receiver information.
        /// </summary>
        /// <param name="connectionString">RentaDex connection string.</param>
        /// <param name="logFilePath">Path for log file.</param>
        /// <returns>True if successful; false otherwise.</returns>
        /// <exception cref="ArgumentNullException">Thrown when connection string is null.</exception>
        public Task<bool> GetReceiverInfo(string connectionString, string logFilePath)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("Connection string should not be null");
            }

            return Task.Run(() =>
            {
                return this.rentaDexOperations.GetReceiverInfo(connectionString, logFilePath);
            });
        }

        /// <summary>
        /// Returns whether the expected receiver option is installed on the connected GNSS receiver.
        /// </summary>
        /// <param name="passcode">RentaDex serial port connection details.</param>
        /// <param name="optionKeyName">option key string.</param>
        /// <param name="logFilePath">Path of the operation log file.</param>
        /// <returns>True if the option is installed else False.</returns>
        public Task<bool> IsOptionInstalled(string passcode, string optionKeyName, string logFilePath)
        {
            if (string.IsNullOrEmpty(passcode))
            {
                // An empty or null passcode is logged and answered with false right away, without
                // starting any RentaDex call or replacing the pending task.
                Log.Instance<RentaDexReceiverOperation<TStatusInfo, TResultInfo>>(this).ErrorFormat("The Option key for ({0}) is {1}", optionKeyName ?? "<null>", passcode != null ? "empty" : "<null>");
                return Task.FromResult(false);
            }

            this.taskCompletionSource = new TaskCompletionSource<bool>();
            var pending = this.taskCompletionSource;
            // The task returned below completes when RentaDex raises its result event, or with the
            // error if this background call throws; the value returned here is not used.
            Task.Run(() =>
            {
                try
                {
                    var ret = this.rentaDexOperations.IsOptionInstalled(passcode, logFilePath);
                }
                catch (Exception ex)
                {
                    pending.TrySetException(ex);
                }
            });

            return this.taskCompletionSource.Task;
        }

        /// <summary>
        /// Installs the given option on the connected GNSS receiver.
        /// </summary>
        /// <param name="passcode">RentaDex serial port connection data.</param>
        /// <param name="logFilePath">File destination for log information.</param>
        /// <returns>True if options has been installed on the receiver else False.</returns>
        public Task<bool> SetOption(string passcode, string logFilePath)
        {
            this.taskCompletionSource = new TaskCompletionSource<bool>();
            var pending = this.taskCompletionSource;
            // The task returned below completes from the result event, or with the error if the
            // call throws, so if RentaDex returns without reporting a result, the caller waits without end.
            Task.Run(() =>
            {
                try
                {
                    var result = this.rentaDexOperations.SetOption(passcode, logFilePath);
                }
                catch (Exception ex)
                {
                    pending.TrySetException(ex);
                }
            });

            return this.taskCompletionSource.Task;
        }

        /// <summary>
        /// Updates the receiver firmware.
        /// </summary>
        /// <param name="filePath">Path to the receiver.</param>
        /// <param name="fileName">Name of the receiver.</param>
        /// <param name="logFilePath">File destination of log information.</param>
        /// <returns> return TRUE if device updation successful else FALSE.</returns>
        public Task<bool> UpdateReceiverFirmware(string filePath, string fileName, string logFilePath)
        {
            this.taskCompletionSource = new TaskCompletionSource<bool>();
            var pending = this.taskCompletionSource;
            // As with SetOption, completion comes from the result event (or a thrown error) rather
            // than from the value returned here.
            Task.Run(() =>
            {
                try
                {
                    var ret = this.rentaDexOperations.UpdateReceiverFirmware(filePath, fileName, logFilePath);
                }
                catch (Exception ex)
                {
                    pending.TrySetException(ex);
                }
            });

            return this.taskCompletionSource.Task;
        }

        public bool IsRadioUpdated(string filePath, string fileName, string logFilePath)
        {
            return this.rentaDexOperations.IsRadioUpdated(filePath, fileName, logFilePath);
        }

        public bool SetRadioConfig(string filePath, string fileName, string logFilePath)
        {
            return this.rentaDexOperations.SetRadioConfig(filePath, fileName, logFilePath);
        }

        private void PxOperations_OnReportProgress(int progress)
        {
            // The callback is copied to a local first so that it cannot become null between the
            // check and the call when another thread clears it.
            var onProgressCallback = this.ProgressCallback;
            if (onProgressCallback == null)
            {
                return;
            }

            onProgressCallback(progress);
        }

        /// <summary>
        /// Each result is XML deserialized into TResultInfo. The callback receives it before the
        /// pending task is completed, so callback code runs before any awaiting code continues.
        /// </summary>
        private void PxOperations_OnReportResult(string result)
        {
            using (var respReader = new StringReader(result))
            {
                var serializer = new XmlSerializer(typeof(TResultInfo));
                // DTD processing is prohibited and no resolver is set, so the XML cannot pull in
                // external entities or documents.
                var operationResult = (TResultInfo)serializer.Deserialize(XmlReader.Create(respReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));

                var onResultCallback = this.ResultCallback;
                if (onResultCallback != null)
                {
                    onResultCallback(operationResult);
                }

                bool isSuccess = false;
                if (operationResult != null)
                {
                    // Success means the result is exactly the string "0"; any other code gives
                    // false. TResultInfo must be, or derive from, RentaDexBaseResult for this cast to
                    // work.
                    if ((operationResult as RentaDexBaseResult).ErrorCode.Equals("0"))
                    {
                        isSuccess = true;
                    }
                }

                if (this.taskCompletionSource != null)
                {
                    // SetResult throws if the same task is completed twice, so a second result
                    // event for one operation would throw here.
                    this.taskCompletionSource.SetResult(isSuccess);
                }
            }
        }

        private void PxOperations_OnReportStatus(string result)
        {
            using (var respReader = new StringReader(result))
            {
                // Status XML is always read as RentaDexStatusInfo no matter what TStatusInfo is, and
                // then cast to TStatusInfo.
                var serializer = new XmlSerializer(typeof(RentaDexStatusInfo));
                var statusReport = (TStatusInfo)serializer.Deserialize(XmlReader.Create(respReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));

                var onStatusCallback = this.StatusCallback;
                if (onStatusCallback == null)
                {
                    return;
                }

                onStatusCallback(statusReport);
            }
        }
    }
}

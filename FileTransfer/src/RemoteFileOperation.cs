using System;

namespace FileTransfer
{
    public abstract class RemoteFileOperation
    {
        protected RemoteFileOperation(RemoteFileInfo remoteFile)
        {
            RemoteFile = remoteFile;
            Status = RemoteFileOperationStatusEnum.Pending;
            TimedOut = false;
            RetryCount = 0;
            CurrentRetry = 0;
        }

        public abstract void Start();

        public abstract void Cancel();

        public event EventHandler Started;

        public event EventHandler<RemoteFileOperationProgressEventArgs> ProgressChanged;

        public event EventHandler<RemoteFileOperationRetryEventArgs> RetryPerformed;

        public event EventHandler<RemoteFileOperationCompletedEventArgs> Completed;

        public RemoteFileInfo RemoteFile { get; private set; }

        public AsyncRequest Request { get; protected set; }

        /// <summary>
        /// Gets whether the last request completed with timeout errors.
        /// </summary>
        public bool TimedOut { get; protected set; }

        /// <summary>
        /// Gets how many times last operation was fully retried (on timeout).
        /// </summary>
        public int RetryCount { get; protected set; }

        /// <summary>
        /// Gets how many times last failed.
        /// </summary>
        public int CurrentRetry { get; protected set; }

        /// <summary>
        /// Gets the status of the operation.
        /// </summary>
        public RemoteFileOperationStatusEnum Status { get; protected set; }

        /// <summary>
        /// Gets the progress in percentage.
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Gets the number of bytes transfered so far.
        /// </summary>
        public long Bytes { get; private set; }

        /// <summary>
        /// Zero means block lengths are not limited.
        /// </summary>
        private long desiredBlockLength = 0;
        /// <summary>
        /// Gets or sets the desired block length. Set to 0 to have no restrictions on block lengths.
        /// This is only for test purpose.
        /// </summary>
        public long DesiredBlockLength
        {
            get
            {
                return desiredBlockLength;
            }
            set
            {
                desiredBlockLength = value;
            }
        }

        #region Event Raiser

        protected virtual void OnStarted()
        {
            Status = RemoteFileOperationStatusEnum.Started;
            Progress = 0;
            // Bytes, RetryCount and TimedOut are not reset here, so they keep values from any
            // earlier run until a derived class changes them.
            CurrentRetry = 0;

            Started?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnProgressChanged(int percent, long bytes)
        {
            Progress = percent;
            Bytes = bytes;
            // Any progress ends the current failure streak, so the consecutive retry counter
            // restarts at zero.
            CurrentRetry = 0;

            // The event carries only the percent, so listeners needing the byte count read Bytes,
            // which is already updated.
            ProgressChanged?.Invoke(this, new RemoteFileOperationProgressEventArgs(percent));
        }

        protected virtual void OnRetryPerformed(int retry)
        {
            // This is set before the event is raised so handlers see the new retry number.
            // RetryCount is not changed here.
            CurrentRetry = retry;
            RetryPerformed?.Invoke(this, new RemoteFileOperationRetryEventArgs(retry));
        }

        protected virtual void OnCompleted(RemoteFileOperationStatusEnum status)
        {
            Status = status;
            CurrentRetry = 0;
            // Only success forces Progress to 100. A failed or cancelled operation keeps the last
            // reported percent.
            if (Status == RemoteFileOperationStatusEnum.Succeeded) Progress = 100;

            Completed?.Invoke(this, new RemoteFileOperationCompletedEventArgs(status));
        }
        #endregion
    }
}

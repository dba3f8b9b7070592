/*
 * Deletes one remote file with a single request. Start logs, raises OnStarted and sends the
 * device's delete request. The response handler acknowledges the request and completes the
 * operation as Succeeded or Failed. Cancel completes the operation as Cancelled.
 */
using System;
using System.IO;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class RemoteFileDelete : RemoteFileOperation
    {
        public RemoteFileDelete(RemoteFileInfo remoteFile)
            : base(remoteFile)
        { }

        public override void Start()
        {
            LogFile.Default.WriteLine("Remote file delete: Start: File: {0}", this.RemoteFile.FileName);

            this.OnStarted();
            this.Request = this.RemoteFile.Location.DeleteFileAsync(RemoteFile.FileName);
            this.Request.AsyncResponseReceived += this.Request_AsyncResponseReceived;

            this.Request.Send();
        }

        private void Request_AsyncResponseReceived(object sender, EventArgs e)
        {
            // Acknowledging first releases the request whichever branch follows.
            Request.Acknowledge();
            
            if (Request.Succeeded)
            {
                LogFile.Default.WriteLine("Remote file delete: Succeeded: File: {0}", this.RemoteFile.FileName);
                OnCompleted(RemoteFileOperationStatusEnum.Succeeded);
            }
            else
            {
                // Remote delete error
                LogFile.Default.WriteLine("Remote file delete: Failed: File: {0}", this.RemoteFile.FileName);
                OnCompleted(RemoteFileOperationStatusEnum.Failed);
            }
        }

        public override void Cancel()
        {
            if ((this.Status == RemoteFileOperationStatusEnum.Pending) || (this.Status == RemoteFileOperationStatusEnum.Started))
            {
                LogFile.Default.WriteLine("Remote file delete: Cancel: File: {0}", this.RemoteFile.FileName);

                // Only a started operation has a Request. Unsubscribing here means a later
                // response can no longer complete the operation a second time.
                if (Status == RemoteFileOperationStatusEnum.Started)
                {
                    this.Request.Acknowledge();
                    this.Request.AsyncResponseReceived -= this.Request_AsyncResponseReceived;
                }

                OnCompleted(RemoteFileOperationStatusEnum.Cancelled);
            }
        }
    }
}

/*
 * Copies one file between local disk and a remote Device, in either direction, one block per
 * asynchronous request. Start opens the local file and sends the first request. Each response
 * handler unsubscribes itself, acknowledges the request, and then either sends the next request or
 * ends the operation through OnCompleted. The handlers share Request, RetryCount and LocalStream,
 * and each replaces Request with the next one it sends. Downloads append each received block at
 * the local stream's position. Uploads first open the remote file, then send blocks read from the
 * local stream until end of file is found.
 */
using System;
using System.IO;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class RemoteFileCopy : RemoteFileOperation
    {
        /// <summary>
        /// These are retry budgets per block: every successful block resets the count to the
        /// maximum, so each block gets its own 40 download retries or 3 upload retries.
        /// </summary>
        private const int DownloadRetriesMax = 40;
        private const int UploadRetriesMax = 3;

        public RemoteFileCopy(RemoteFileInfo remoteFile, FileInfo localFile)
            : base(remoteFile)
        {
            this.LocalFile = localFile;
            this.CopyDirection = RemoteFileCopyDirectionEnum.Download;

            // The size comes from the remote file info and can be -1. That value skips progress
            // reporting and leaves only the device's end-of-file flag to end a download.
            this.CopyFileSize = this.RemoteFile.FileSize;
        }

        public RemoteFileCopy(FileInfo localFile, RemoteFileInfo remoteFile)
            : base(remoteFile)
        {
            this.LocalFile = localFile;
            this.CopyDirection = RemoteFileCopyDirectionEnum.Upload;

            try
            {
                this.CopyFileSize = this.LocalFile.Length;
            }
            catch
            {
                // -1 marks a size that could not be read. Progress reporting is then skipped,
                // because it needs CopyFileSize > 0.
                this.CopyFileSize = -1;
            }
        }

        public RemoteFileCopyDirectionEnum CopyDirection { get; private set; }
        public FileInfo LocalFile { get; private set; }
        public Int64 CopyFileSize { get; private set; }

        public override void Start()
        {
            if (this.CopyDirection == RemoteFileCopyDirectionEnum.Download)
            {
                LogFile.Default.WriteLine("Remote file copy: Start: Download: File: {0} Size: {1}", this.RemoteFile.FileName, this.RemoteFile.FileSize);

                // OnStarted fires only after the local file is open. If opening fails, the
                // operation goes straight to Failed without sending any request.
                if (this.CreateLocalDestinationFile())
                {
                    this.OnStarted();
                    // The download starts at byte 0 with the full retry budget.
                    this.RequestDownloadFromCurrentPosition(0, DownloadRetriesMax);
                }
                else
                {
                    OnCompleted(RemoteFileOperationStatusEnum.Failed);
                }
            }
            else
            {
                LogFile.Default.WriteLine("Remote file copy: Start: Upload: File: {0}", this.RemoteFile.FileName);

                if (this.OpenLocalSourceFile())
                {
                    this.OnStarted();
                    // A DesiredBlockLength of 0 keeps the block length preferred by the device
                    // (see RequestOpenToUpload).
                    this.RequestOpenToUpload(this.DesiredBlockLength);
                }
                else
                {
                    OnCompleted(RemoteFileOperationStatusEnum.Failed);
                }
            }
        }

        public override void Cancel()
        {
            // Only pending or started operations can be cancelled. A pending operation has no
            // request yet, so it is only marked Cancelled.
            if ((Status == RemoteFileOperationStatusEnum.Pending) || (Status == RemoteFileOperationStatusEnum.Started))
            {
                LogFile.Default.WriteLine("Remote file copy: Cancel: File: {0}", this.RemoteFile.FileName);

                if (Status == RemoteFileOperationStatusEnum.Started)
                {
                    if (this.CopyDirection == RemoteFileCopyDirectionEnum.Upload)
                    {
                        // Wait half a second before sending cancel request to ensure that last block transferred ended completely before this cancel request
                        System.Threading.Thread.Sleep(500);

                        // Detach the pending upload handlers so they do not act on the close request
                        Request.AsyncResponseReceived -= this.Upload_Request_AsyncResponseReceived;
                        Request.AsyncResponseReceived -= this.OpenToUpload_Request_AsyncResponseReceived;

                        // Close remote file normally to avoid corruption
                        Request = RemoteFile.Location.CloseFileOnCancelAsync(RemoteFile.FileName, LocalStream.Position);
                        Request.Send();
                    }

                    CloseLocalFile();

                    // Acknowledges whichever request is current: the close request for an upload,
                    // or the running block request for a download.
                    Request.Acknowledge();
                    // The download handler is removed here; upload handlers were removed from
                    // the pending request before the close request was sent.
                    Request.AsyncResponseReceived -= this.Download_Request_AsyncResponseReceived;
                }

                OnCompleted(RemoteFileOperationStatusEnum.Cancelled);
            }
        }

        /// <summary>
        /// Deletes any existing destination first, because File.Move does not overwrite. On failure
        /// the error is logged, Status becomes Failed and false is returned.
        /// </summary>
        public bool RenameLocalFile(string destFileName)
        {
            try
            {
                if (File.Exists(destFileName)) { File.Delete(destFileName); }
                File.Move(this.LocalFile.FullName, destFileName);

                return true;
            }
            catch (Exception ex)
            {
                LogFile.Default.WriteLine("Remote file copy: Rename local file: {0} Failed: {1}", this.LocalFile.Name, ex.Message);
                Status = RemoteFileOperationStatusEnum.Failed;

                return false;
            }
        }

        /// <summary>
        /// A missing file counts as success; errors mark the operation Failed.
        /// </summary>
        public bool DeleteLocalFile()
        {
            try
            {
                if (File.Exists(this.LocalFile.FullName)) { File.Delete(this.LocalFile.FullName); }

                return true;
            }
            catch (Exception ex)
            {
                LogFile.Default.WriteLine("Remote file copy: Delete local file: {0} Failed: {1}", this.LocalFile.Name, ex.Message);
                Status = RemoteFileOperationStatusEnum.Failed;

                return false;
            }
        }

        #region Local file

        private Stream LocalStream { get; set; }

        /// <summary>
        /// FileMode.Create truncates an existing file, so every download writes into an empty file
        /// starting at position 0.
        /// </summary>
        private bool CreateLocalDestinationFile()
        {
            try
            {
                this.LocalStream = this.LocalFile.Open(FileMode.Create);
                return this.LocalStream != null;
            }
            catch (Exception ex)
            {
                LogFile.Default.WriteLine("Remote file copy: Create local destination file: {0} Failed: {1}", this.LocalFile.Name, ex.Message);
                return false;
            }
        }

        private bool OpenLocalSourceFile()
        {
            try
            {
                this.LocalStream = this.LocalFile.Open(FileMode.Open, FileAccess.Read);
                return this.LocalStream != null;
            }
            catch (Exception ex)
            {
                LogFile.Default.WriteLine("Remote file copy: Open local source file: {0} Failed: {1}", this.LocalFile.Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Nulling the stream makes repeated calls, and the handlers' LocalStream null checks, skip
        /// it.
        /// </summary>
        private void CloseLocalFile()
        {
            if (this.LocalStream != null)
            {
                this.LocalStream.Close();
                this.LocalStream = null;
            }
        }

        #endregion

        #region Download

        /// <summary>
        /// Stores this block's retry budget, then builds, subscribes and sends a block request that
        /// starts at currentPosition.
        /// </summary>
        private void RequestDownloadFromCurrentPosition(long currentPosition, int retriesLeft)
        {
            RetryCount = retriesLeft;

            Request = this.RemoteFile.Location.GetFileBlockAsync(this.RemoteFile.FileName, currentPosition);
            Request.AsyncResponseReceived += this.Download_Request_AsyncResponseReceived;

            Request.Send();
        }

        private void Download_Request_AsyncResponseReceived(object sender, EventArgs e)
        {
            // Unsubscribing first stops this handler from running again if the same request raises
            // its event later.
            this.Request.AsyncResponseReceived -= this.Download_Request_AsyncResponseReceived;
            this.TimedOut = Request.TimedOut;

            if (Request.Succeeded)
            {
                if (this.LocalStream != null)
                {
                    long remoteStreamOffset;
                    long remoteStreamLength;
                    bool endOfFile;

                    var remoteStream = Request.ResponseStream;

                    if (!this.RemoteFile.Location.GetFileBlock(Request, out remoteStream, out remoteStreamOffset, out remoteStreamLength, out endOfFile))
                    {
                        LogFile.Default.WriteLine("Remote file copy: Get file block received: Failed: File: {0} Retry: {1}", this.RemoteFile.FileName, this.RetryCount);

                        // When the block cannot be extracted, the download retries from the bytes
                        // already written, with one fewer retry. With no retries left, the file is
                        // closed and the copy fails.
                        if (this.RetryCount > 0)
                        {
                            this.Request.Acknowledge();
                            OnRetryPerformed(this.RetryCount);

                            this.RequestDownloadFromCurrentPosition(this.LocalStream.Position, this.RetryCount - 1);
                        }
                        else
                        {
                            // Download error
                            this.CloseLocalFile();
                            this.Request.Acknowledge();
                            OnCompleted(RemoteFileOperationStatusEnum.Failed);
                        }
                    }
                    else
                    {
                        // Copies remoteStreamLength bytes one at a time, starting at
                        // remoteStreamOffset, so the local position advances by exactly the block
                        // length.
                        remoteStream.Seek(remoteStreamOffset, SeekOrigin.Begin);

                        for (int count = 0; count < remoteStreamLength; count++)
                        {
                            this.LocalStream.WriteByte((byte)remoteStream.ReadByte());
                        }

                        if (this.CopyFileSize > 0)
                        {
                            // The percentage uses integer math: 512 of 2048 bytes gives 100 * 512
                            // / 2048 = 25.
                            this.OnProgressChanged((int)(100 * this.LocalStream.Position / this.CopyFileSize), this.LocalStream.Position);
                        }

                        // The download ends when the device flags the last block or when the bytes
                        // written reach the expected size. With a size of -1, only the device flag
                        // applies.
                        if (endOfFile || (this.LocalStream.Position == this.CopyFileSize))
                        {
                            LogFile.Default.WriteLine("Remote file copy: Succeeded: File: {0} Bytes transferred: {1}", this.RemoteFile.FileName, this.LocalStream.Position);

                            // End of transfer (sucessfull)
                            this.CloseLocalFile();
                            this.Request.Acknowledge();
                            OnCompleted(RemoteFileOperationStatusEnum.Succeeded);
                        }
                        else
                        {
                            // Request next block to download
                            this.Request.Acknowledge();
                            // The next block starts where the local file ends, with the retry
                            // budget reset.
                            this.RequestDownloadFromCurrentPosition(this.LocalStream.Position, DownloadRetriesMax);
                        }
                    }
                }
            }
            else
            {
                // Follows the same retry path as a block that cannot be extracted: it resumes from
                // the local position until RetryCount reaches 0.
                LogFile.Default.WriteLine("Remote file copy: Request failed: File: {0} Bytes transferred: {1} Retry: {2}", this.RemoteFile.FileName, this.LocalStream.Position, this.RetryCount);

                if (this.RetryCount > 0)
                {
                    this.Request.Acknowledge();
                    OnRetryPerformed(this.RetryCount);

                    this.RequestDownloadFromCurrentPosition(this.LocalStream.Position, this.RetryCount - 1);
                }
                else
                {
                    // Download error
                    this.CloseLocalFile();
                    this.Request.Acknowledge();
                    OnCompleted(RemoteFileOperationStatusEnum.Failed);
                }
            }
        }

        #endregion

        #region Upload

        /// <summary>
        /// UploadPreviousPosition is the start of the block being sent, so a retry can resend it.
        /// UploadEndOfFile records whether that block is the last one.
        /// </summary>
        private long UploadPreviousPosition = 0;
        private long UploadBlockLength = 0;
        private bool UploadEndOfFile;

        private void RequestOpenToUpload(long preferedBlockLength = 0)
        {
            // The device's preferred block length arrives through the out parameter; a nonzero
            // preferedBlockLength overrides it.
            Request = this.RemoteFile.Location.OpenFileAsync(this.RemoteFile.FileName, true, out UploadBlockLength);

            if (preferedBlockLength != 0)
            {
                UploadBlockLength = preferedBlockLength;
            }

            Request.AsyncResponseReceived += this.OpenToUpload_Request_AsyncResponseReceived;

            Request.Send();
        }

        private void OpenToUpload_Request_AsyncResponseReceived(object sender, EventArgs e)
        {
            this.Request.AsyncResponseReceived -= this.OpenToUpload_Request_AsyncResponseReceived;
            this.TimedOut = Request.TimedOut;

            if (Request.Succeeded)
            {
                this.Request.Acknowledge();
                // Once the open reply is acknowledged, the upload starts at position 0 with a
                // fresh retry budget.
                RequestUploadToCurrentPosition(0, out UploadEndOfFile, UploadRetriesMax);
            }
            else
            {
                // Remote file open error
                this.CloseLocalFile();
                this.Request.Acknowledge();
                OnCompleted(RemoteFileOperationStatusEnum.Failed);
            }
        }

        /// <summary>
        /// Reads up to UploadBlockLength bytes from currentPosition and works out end of file
        /// before sending, so the same request tells the device. The block array always has the
        /// full length; count says how many of its bytes are valid.
        /// </summary>
        private void RequestUploadToCurrentPosition(long currentPosition, out bool endOfFile, int retriesLeft)
        {
            RetryCount = retriesLeft;

            var block = new byte[UploadBlockLength];

            LocalStream.Seek(currentPosition, SeekOrigin.Begin);

            var count = LocalStream.Read(block, 0, block.Length);

            endOfFile = false;

            // If number of bytes read is less than block length then set end of file to true
            if (count < block.Length)
            {
                endOfFile = true;
            }
            else
            {
                // If next byte is not present in stream then set end of file to true
                var currentByte = LocalStream.ReadByte();

                // Peeking one byte marks the final full block as last without needing an extra
                // empty block. With a 1024-byte block and a 2048-byte file, the second read fills
                // the block, the peek returns -1, and that block is flagged as last.
                if (currentByte == -1)
                {
                    endOfFile = true;
                }
                else
                {
                    // Restore presence of next byte in stream
                    LocalStream.Seek(-1, SeekOrigin.Current);
                }
            }

            Request = this.RemoteFile.Location.WriteFileBlockAsync(this.RemoteFile.FileName, block, currentPosition, count, endOfFile);
            Request.AsyncResponseReceived += this.Upload_Request_AsyncResponseReceived;

            System.Diagnostics.Trace.WriteLine("RemoteFileCopy.RequestUploadToCurrentPosition > " + currentPosition);
            Request.Send();
        }

        private void Upload_Request_AsyncResponseReceived(object sender, EventArgs e)
        {
            this.Request.AsyncResponseReceived -= this.Upload_Request_AsyncResponseReceived;
            this.TimedOut = Request.TimedOut;

            if (Request.Succeeded)
            {
                if (this.LocalStream != null)
                {
                    // After a successful block, Position sits just past that block because the
                    // peek was undone. So this is where the next block, and any retry of it,
                    // starts.
                    this.UploadPreviousPosition = this.LocalStream.Position;

                    if (this.CopyFileSize > 0)
                    {
                        this.OnProgressChanged((int)(100 * this.LocalStream.Position / this.CopyFileSize), this.LocalStream.Position);
                    }

                    // UploadEndOfFile was set when this block was read, so the block just
                    // confirmed was the last one.
                    if (this.UploadEndOfFile)
                    {
                        // End of transfer (sucessfull)
                        this.CloseLocalFile();
                        this.Request.Acknowledge();
                        OnCompleted(RemoteFileOperationStatusEnum.Succeeded);
                    }
                    else
                    {
                        this.Request.Acknowledge();
                        RequestUploadToCurrentPosition(this.LocalStream.Position, out this.UploadEndOfFile, UploadRetriesMax);
                    }
                }
            }
            else
            {
                if (this.LocalStream != null)
                {
                    LogFile.Default.WriteLine("Remote file copy: Request failed: File: {0} Bytes transferred: {1} Retry: {2}", this.RemoteFile.FileName, this.LocalStream.Position, this.RetryCount);
                }

                // Test with file write error '20' because after a cancel, the receiver will respond with an error of '20'.
                if ((this.RetryCount > 0) && (Request.FilWriteError == 20))
                {
                    // A retry resends the block from UploadPreviousPosition. Any other error, or
                    // running out of retries, fails the copy.
                    this.Request.Acknowledge();
                    OnRetryPerformed(this.RetryCount);

                    this.RequestUploadToCurrentPosition(this.UploadPreviousPosition, out this.UploadEndOfFile, this.RetryCount - 1);
                }
                else
                {
                    // Upload error
                    this.CloseLocalFile();
                    this.Request.Acknowledge();
                    OnCompleted(RemoteFileOperationStatusEnum.Failed);
                }
            }
        }

        #endregion
    }
}

/*
 * Event data carrying a remote file operation's final status, settable only at construction within
 * the assembly.
 */
namespace FileTransfer
{
    public class RemoteFileOperationCompletedEventArgs : System.EventArgs
    {
        internal RemoteFileOperationCompletedEventArgs(RemoteFileOperationStatusEnum status)
        {
            Status = status;
        }

        public RemoteFileOperationStatusEnum Status { get; private set; }
    }
}

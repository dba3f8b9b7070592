/*
 * Event data reporting a retry count, fixed at construction by code inside the assembly.
 */
namespace FileTransfer
{
    public class RemoteFileOperationRetryEventArgs : System.EventArgs
    {
        internal RemoteFileOperationRetryEventArgs(int count)
        {
            RetryCount = count;
        }

        public int RetryCount { get; private set; }
    }
}

/*
 * Lifecycle states that a remote file operation can be in.
 */
namespace FileTransfer
{
    public enum RemoteFileOperationStatusEnum { Pending, Started, Succeeded, Cancelled, Failed}
}

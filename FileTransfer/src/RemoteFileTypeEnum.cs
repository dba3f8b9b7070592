/*
 * Distinguishes whether a remote entry is a file or a folder.
 */
namespace FileTransfer
{
	public enum RemoteFileTypeEnum { File, Folder}
}

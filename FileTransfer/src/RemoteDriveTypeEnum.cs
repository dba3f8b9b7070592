namespace FileTransfer
{
	/// <summary>
	/// Drive types
	/// </summary>
	public enum RemoteDriveTypeEnum { Fixed, Unknown = -1, Removable = 1}
}

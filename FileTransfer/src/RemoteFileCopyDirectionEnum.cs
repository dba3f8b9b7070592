namespace FileTransfer
{
    /// <summary>
    /// Copy direction from the viewpoint of the local PC
    /// </summary>
    public enum RemoteFileCopyDirectionEnum { Download, Upload}
}

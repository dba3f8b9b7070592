namespace FileTransfer
{
    /// <summary>
    /// Outcomes of a FIL,WRT request that are not a receiver error code of their own. Busy is 20,
    /// the code RemoteFileCopy retries on; the others lie outside the receiver's codes.
    /// </summary>
    public enum FilCmdStat
    {
        Busy = 20,
        UnexpectedRSP = 98,
        SP4Locked = 99,
    }
}

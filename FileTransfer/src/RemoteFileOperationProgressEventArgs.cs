/*
 * Carries a completion percentage for progress events; only code in this assembly can create one.
 */
using System;

namespace FileTransfer
{
    public class RemoteFileOperationProgressEventArgs: System.EventArgs
    {
        internal RemoteFileOperationProgressEventArgs(int percent)
        {
            this.Percent = percent;
        }

        public int Percent { get; private set; }
    }
}

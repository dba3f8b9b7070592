/*
 * Defines a connection as an abstract type: subclasses open and close it, supply its input and
 * output streams, and let callers set a number of received bytes to wait for. OnAsyncDataReceived
 * raises AsyncDataReceived for subscribers.
 */
using System;
using System.IO;

namespace FileTransfer
{
    public abstract class AsyncConnection
    {
        #region Events

        public event EventHandler AsyncDataReceived;
        protected virtual void OnAsyncDataReceived()
        {
            // The null check lets the event be raised when nobody has subscribed.
            if (AsyncDataReceived != null)
            {
                AsyncDataReceived(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Public

        public abstract bool IsOpen { get; }
        public abstract void Open();
        public abstract void Close();

        public abstract void SetReceivedBytesToWait(int bytes);
        public abstract void WaitForReceivedBytes(int milliseconds);

        #endregion

        #region Protected

        public Stream InputStream { get; protected set; }
        public Stream OutputStream { get; protected set; }

        #endregion
    }
}

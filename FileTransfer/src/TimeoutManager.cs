/*
 * Provides a one-shot timeout flag: a timer started in the constructor sets HasElapsed once the
 * given milliseconds pass, and callers poll that flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;

namespace FileTransfer
{
    public class TimeoutManager : IDisposable
    {
        private Timer myTimer;
        private bool disposedValue = false;

        public TimeoutManager(int milliseconds)
        {
            HasElapsed = false;
            myTimer = new Timer();
            // A zero or negative duration never starts the timer, so HasElapsed stays false and
            // the timeout never fires.
            if (milliseconds > 0)
            {
                myTimer.Interval = milliseconds;
                myTimer.AutoReset = false;
                myTimer.Elapsed += MyTimer_Elapsed;
                myTimer.Start();
            }
        }
        public bool HasElapsed { get; private set; }

        private void MyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.HasElapsed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the timer is released; Dispose(false) just marks the object disposed.
                    myTimer.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}

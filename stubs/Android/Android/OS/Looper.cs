// Stand-in of Android.OS.Looper, Handler and Message: one main thread with a message queue and its SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Looper : Java.Lang.Object
    {
        static Looper main;
        [ThreadStatic] static Looper mine;
        readonly Queue<Action> queue = new Queue<Action>();
        bool busy;
        long lastBusy;

        public static Looper MainLooper
        {
            get
            {
                // On Android the main looper runs on the process's first thread; this stub instead
                // starts a background thread named main on first access.
                lock (typeof(Looper))
                    if (main == null)
                    {
                        main = new Looper();
                        new Thread(main.Loop) { IsBackground = true, Name = "main" }.Start();
                    }
                return main;
            }
        }

        public static Looper MyLooper() => mine;

        internal void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                lastBusy = System.Environment.TickCount64;
                Monitor.PulseAll(queue);
            }
        }

        void Loop()
        {
            mine = this;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0) Monitor.Wait(queue);
                    next = queue.Dequeue();
                    busy = true;
                }
                try { next(); }
                catch (Exception e) { Android.App.DeviceScreen.Crash(e); }
                finally
                {
                    lock (queue)
                    {
                        busy = false;
                        lastBusy = System.Environment.TickCount64;
                        Monitor.PulseAll(queue);
                    }
                }
            }
        }

        // True once nothing ran or waited in the queue for quietMs; false when timeoutMs passed first.
        internal bool WaitIdle(int quietMs, int timeoutMs)
        {
            long end = System.Environment.TickCount64 + timeoutMs;
            lock (queue)
                while (true)
                {
                    long now = System.Environment.TickCount64, left = queue.Count == 0 && !busy ? lastBusy + quietMs - now : quietMs;
                    if (left <= 0) return true;
                    if (now >= end) return false;
                    Monitor.Wait(queue, (int)Math.Max(1, Math.Min(left, end - now)));
                }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Looper looper;
            public MainThreadContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper) { this.looper = looper; }

        public bool Post(Action action)
        {
            // Always true here, where Android's Handler.Post returns false when the looper is
            // quitting.
            looper.Post(action);
            return true;
        }
    }

    public class Message : Java.Lang.Object
    {
    }
}

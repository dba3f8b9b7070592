/*
 * Keeps one full-level Android wake lock for the whole process, created lazily through the
 * PowerManager system service. AcquireWakeLock reports false when the service or the wake-lock
 * level is unavailable. ReleaseWakeLock does nothing if no lock was ever created.
 */
using Android.Content;
using Android.OS;

namespace MilaTro.Core.Utils

{
    public static class TIMWakeLockClass
    {
        static Android.OS.PowerManager.WakeLock wakeLock;

        public static bool AcquireWakeLock()
        {
            // The lock is created only once. If creation failed on an earlier call, each new call
            // tries again.
            if (wakeLock == null)
            {
                Android.OS.PowerManager powerManager = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService);
                if (powerManager != null)
                {
                    if (powerManager.IsWakeLockLevelSupported((int)WakeLockFlags.Full))
                    {
                        wakeLock = powerManager.NewWakeLock(WakeLockFlags.Full, "InstallationManager");
                    }
                }
            }
            if (wakeLock == null)
                return false;
            // Android wake locks are reference-counted by default, so each successful
            // AcquireWakeLock needs its own ReleaseWakeLock before the lock is let go.
            wakeLock.Acquire();
            return true;
        }

        public static void ReleaseWakeLock()
        {
            if (wakeLock == null)
                return;
            wakeLock.Release();
        }
    }
}

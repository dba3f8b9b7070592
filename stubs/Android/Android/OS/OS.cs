// Stand-in of Android.OS: Bundle, Build (+VERSION), BuildVersionCodes, Environment and PowerManager with wake locks.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key) => values.TryGetValue(key, out var v) && v is true;
        public void PutParcelable(string key, IParcelable value) => values[key] = value;
        public IParcelable GetParcelable(string key) => values.TryGetValue(key, out var v) ? v as IParcelable : null;
    }

    public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static string Manufacturer => "Brimeto";
        public static string Brand => "Brimeto";
        public static string Model => Setting("MILATRO_BUILD_MODEL", "TDC600_2");
        public static string Serial => Setting("MILATRO_DEVICE_SERIAL", "5701A00123");

        // Since Android 8 reading the serial needs READ_PHONE_STATE.
        public static string GetSerial() => Device.Granted(Manifest.Permission.ReadPhoneState) ? Serial
            : throw new Java.Lang.Exception("java.lang.SecurityException: getSerial: The user does not meet the requirements to access device identifiers.");

        static string Setting(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

        public static class VERSION
        {
            /// <summary>
            /// Fixed at API 28 here, where a device reports its own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.Dir("sdcard"));
    }

    public enum WakeLockFlags { Full = 26 }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager() { }

        /// <summary>
        /// Only the full level reports true in this stub, while Android also supports the partial
        /// level.
        /// </summary>
        public bool IsWakeLockLevelSupported(int level) => level == (int)WakeLockFlags.Full;

        /// <summary>
        /// The flags are ignored here: every lock is the same counted kind.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public class WakeLock : Java.Lang.Object
        {
            internal static int Held;
            readonly string tag;
            int count;

            internal WakeLock(string tag) { this.tag = tag; }

            public void Acquire()
            {
                if (count++ == 0) Held++;
            }

            public void Release()
            {
                if (count == 0) throw new Java.Lang.Exception("java.lang.RuntimeException: WakeLock under-locked " + tag);
                if (--count == 0) Held--;
            }
        }
    }
}

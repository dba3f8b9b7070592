// Stand-in of the vendor's Java class com.galravio.GnssInterface: the handheld's extra GNSS module, a device. No module
// hardware exists: whether one is attached comes from MILATRO_GNSS_MODULE (= "attached"), and nothing is ever received.
using System;
using Android.Content;
using Java.Interop;

namespace JavaLibraries.Galravio
{
    [JavaClass("com/galravio/GnssInterface")]
    internal class GnssInterface
    {
        static readonly GnssInterface instance = new GnssInterface();
        int baudrate;
        bool opened, powered, seeking, saveDataOn;

        public static GnssInterface getInstance() => instance;
        public static bool isExtraModuleAttached() => Environment.GetEnvironmentVariable("MILATRO_GNSS_MODULE") == "attached";
        public static bool isMockModeEnable() => false;
        public static string getModuleName() => isExtraModuleAttached() ? "MB2" : null;
        public static string getReceiveType(Context context) => isExtraModuleAttached() ? "extra" : "internal";
        public static bool isExtraModuleWorking(Context context) => isExtraModuleAttached() && instance.powered && instance.opened;
        // The simulated device has no location provider.
        public static bool isLocationOn(Context context) => false;

        // No module ever sends data, so the receive listener is never called.
        public void init(Context context, object listener, string option1, string option2) { }
        public void init(Context context, object listener, string option1, string option2, bool flag) { }
        public void unInit() => close();

        public void setPower(bool on) => powered = on;
        public void setPower(string name, bool on) => powered = on;

        public bool open(int baudrate)
        {
            if (!isExtraModuleAttached())
                return false;
            this.baudrate = baudrate;
            return opened = true;
        }

        public void reopen(int baudrate)
        {
            close();
            open(baudrate);
        }

        public void close() => opened = false;

        // Bytes go to the module's port when it is open (nothing answers); -1 when there is none.
        public int write(byte[] buffer, int length) => opened ? Math.Min(length, buffer.Length) : -1;

        // Tries each rate; a rate is valid only when the module answers at it, which never happens here.
        public void seekBaudrate(object callback, string option, int[] baudrates)
        {
            seeking = true;
            foreach (var rate in baudrates)
                if (seeking)
                    Jvm.Call(callback, "onTrying", "(I)V", rate);
            seeking = false;
        }

        public void seekBaudrateCancel() => seeking = false;
        public bool isSeekingBaudrate() => seeking;
        public int getCurrentBaudrate() => baudrate;
        public bool isForceExtraSerial() => false;
        public string getRecordFilePath() => null;
        public bool isSaveDataOn() => saveDataOn;
        public void setSaveDataOn(bool on) => saveDataOn = on;
    }
}

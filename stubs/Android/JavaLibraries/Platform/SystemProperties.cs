// Stand-in of Android's hidden Java class android.os.SystemProperties: the simulated device's properties. Its unit
// serial number is the device serial (MILATRO_DEVICE_SERIAL); a property it does not have reads as "".
using Java.Interop;

namespace JavaLibraries.Platform
{
    [JavaClass("android/os/SystemProperties")]
    internal static class SystemProperties
    {
        public static string get(string key) => key == "persist.unit.serial.number" || key == "ro.serialno" ? Android.OS.Build.Serial : "";
    }
}

// Stand-in of the device maker's SDK binding (Com.Brimeto.Device): the controller's own serial number source. The
// simulated controller's serial is MILATRO_DEVICE_SERIAL (default 5701A00123), as Build.Serial gives it.
namespace Com.Brimeto.Device
{
    public static class SerialRetriever
    {
        public static string Serial => Android.OS.Build.Serial;
    }
}

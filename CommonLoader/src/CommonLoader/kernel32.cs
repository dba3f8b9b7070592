using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CommonLoader
{
    /// <summary>
    /// The serial-port scan of Windows' kernel32, here over this machine's serial devices
    /// (/dev/ttyS0, /dev/ttyUSB0, ...; not the virtual consoles /dev/ttyN).
    /// </summary>
    public static class kernel32
    {
        public static void ScanCommPorts(int maxPorts, ref List<string> ports)
        {
            ports.AddRange(Directory.GetFiles("/dev", "tty*").Where(device => Regex.IsMatch(Path.GetFileName(device), "^tty[A-Za-z]")).Take(maxPorts));
        }
    }
}

// Stands in for the receiver being switched on: serves the GNSS receiver stand-in at
// $MILATRO_RECEIVER_PORT (default /dev/ttyHSL1), running firmware $MILATRO_RECEIVER_FIRMWARE (default
// 5.44), until SIGINT or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GnssReceiver
{
    public static class Program
    {
        public static void Main()
        {
            string port = Environment.GetEnvironmentVariable("MILATRO_RECEIVER_PORT");
            if (string.IsNullOrEmpty(port)) port = Receiver.DefaultPort;
            string firmware = Environment.GetEnvironmentVariable("MILATRO_RECEIVER_FIRMWARE");
            var stop = new ManualResetEventSlim();
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, context => { context.Cancel = true; stop.Set(); });
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); });
            using (var receiver = new Receiver { Log = Console.Out })
            {
                if (!string.IsNullOrEmpty(firmware)) receiver.Firmware = firmware;
                receiver.Start(port);
                Console.WriteLine("Receiver {0} {1} serial {2} firmware {3} on {4}", receiver.Name, receiver.PartNumber, receiver.SerialNumber, receiver.Firmware, port);
                stop.Wait();
            }
        }
    }
}

using System;
using System.IO;
using System.Threading;

namespace SerialPortPlatform
{
    /// <summary>
    /// The platform layer under SerialPortCrossPlatform.SerialPort: a serial device of this machine
    /// (a tty such as /dev/ttyHSL1) opened through System.IO.Ports. The enums keep the numbers of
    /// the cross-platform façade, which casts them one-to-one.
    /// </summary>
    public class SerialPort
    {
        public enum HandshakeEnum { None = 0, XOnXOff = 1, RequestToSend = 2, RequestToSendXOnXOff = 3 }

        public enum ParityEnum { None = 0, Odd = 1, Even = 2, Mark = 3, Space = 4 }

        public enum StopBitsEnum { None = 0, One = 1, Two = 2, OnePointFive = 3 }

        public enum PortTypesEnum { Unknown = 0, Serial = 1, Bluetooth = 2, USB = 3 }

        /// <summary>
        /// 1 = Android: the program is the Android app, reading the device's own tty.
        /// </summary>
        public static int Platform { get { return 1; } }

        private readonly System.IO.Ports.SerialPort port;

        // One data-received notice runs at a time; arrivals during it are picked up by a further pass.
        private readonly object dataReceivedLock = new object();

        public event OnDataReceivedCallback OnDataReceived;

        public SerialPort() : this(new System.IO.Ports.SerialPort()) { }

        public SerialPort(string portName, int baudRate) : this(new System.IO.Ports.SerialPort(portName, baudRate)) { }

        private SerialPort(System.IO.Ports.SerialPort port)
        {
            this.port = port;
            port.DataReceived += (sender, e) =>
            {
                lock (dataReceivedLock)
                {
                    if (port.IsOpen && OnDataReceived != null) OnDataReceived();
                }
            };
        }

        public Stream BaseStream { get { return port.BaseStream; } }
        public int BaudRate { get { return port.BaudRate; } set { port.BaudRate = value; } }
        public int BytesToRead { get { return port.BytesToRead; } }
        public int DataBits { get { return port.DataBits; } set { port.DataBits = value; } }
        public HandshakeEnum Handshake { get { return (HandshakeEnum)port.Handshake; } set { port.Handshake = (System.IO.Ports.Handshake)value; } }
        public string NewLine { get { return port.NewLine; } set { port.NewLine = value; } }
        public ParityEnum Parity { get { return (ParityEnum)port.Parity; } set { port.Parity = (System.IO.Ports.Parity)value; } }
        public string PortName { get { return port.PortName; } set { port.PortName = value; } }
        public int ReadBufferSize { get { return port.ReadBufferSize; } set { port.ReadBufferSize = value; } }
        public int ReadTimeout { get { return port.ReadTimeout; } set { port.ReadTimeout = value; } }
        public int ReceivedBytesThreshold { get { return port.ReceivedBytesThreshold; } set { port.ReceivedBytesThreshold = value; } }
        public bool RtsEnable { get { return port.RtsEnable; } set { port.RtsEnable = value; } }
        public StopBitsEnum StopBits { get { return (StopBitsEnum)port.StopBits; } set { port.StopBits = (System.IO.Ports.StopBits)value; } }
        public int WriteTimeout { get { return port.WriteTimeout; } set { port.WriteTimeout = value; } }
        public bool IsOpen { get { return port.IsOpen; } }

        public void Open()
        {
            try { port.Open(); }
            // A line without modem-control signals (a pseudo-terminal) refuses RTS: it opens without.
            catch (IOException) when (port.RtsEnable)
            {
                port.RtsEnable = false;
                port.Open();
            }
        }

        public void Close() { port.Close(); }
        public string ReadExisting() { return port.ReadExisting(); }
        public int ReadByte() { return port.ReadByte(); }
        public void Write(string text) { port.Write(text); }
        public void Write(byte[] buffer, int offset, int count) { port.Write(buffer, offset, count); }
        public void WriteLine(string text) { port.WriteLine(text); }
        public void DiscardInBuffer() { port.DiscardInBuffer(); }

        /// <summary>
        /// The kind of link behind a device name: USB adapters (ttyUSB, ttyACM), Bluetooth (rfcomm),
        /// otherwise a plain serial line.
        /// </summary>
        public PortTypesEnum GetCOMPortType(string name)
        {
            if (string.IsNullOrEmpty(name)) return PortTypesEnum.Unknown;
            string device = Path.GetFileName(name);
            if (device.StartsWith("ttyUSB") || device.StartsWith("ttyACM")) return PortTypesEnum.USB;
            if (device.StartsWith("rfcomm")) return PortTypesEnum.Bluetooth;
            return PortTypesEnum.Serial;
        }
    }

    public delegate void OnDataReceivedCallback();
}

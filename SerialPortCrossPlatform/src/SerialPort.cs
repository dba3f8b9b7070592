namespace SerialPortCrossPlatform
{
    public class SerialPort
    {
        /// <summary>
        /// Determines the handshaking protocol for serial port transmission of data.
        /// </summary>
        /// <remarks>
        /// The handshake protocol defines how data transfer is regulated between the DTE and the DCE.
        /// It also sets the Xon Character (ASCII 17) and the Xoff Character (ASCII 19). 
        /// The default is None.
        /// </remarks>
        public enum HandshakeEnum
        {
            /// <summary>
            /// These values are cast one-to-one to and from the platform layer's HandshakeEnum, so
            /// renumbering or reordering them changes which handshake the port actually uses.
            /// </summary>
            None = 0,
            XOnXOff = 1,
            RequestToSend = 2,
            RequestToSendXOnXOff = 3,
        }

        /// <summary>
        /// Specifies the parity-checking protocol.
        /// </summary>
        /// <remarks>
        /// Parity is an error-checking procedure in which the number of 1's must always be 
        /// the same (either even or odd) for each group of bits that are transmitted without error. 
        /// The high-order (eighth) bit is always discarded from 8-bit bytes transmitted through the serial port. 
        /// By setting the Parity property, you can discard a parity bit and accommodate 7-bit data or other cases.
        /// </remarks>
        public enum ParityEnum
        {
            /// <summary>
            /// Cast by number to and from the platform layer's ParityEnum; the values must stay in
            /// step with that enum or a wrong parity is applied.
            /// </summary>
            None = 0,
            Odd = 1,
            Even = 2,
            Mark = 3,
            Space = 4,
        }

        /// <summary>
        /// Structre that specifies a serial port based application target platform.
        /// </summary>
        public enum PlatformTypesEnum
        {
            WindowsDesktop = 0,
            Android = 1,
        }

        /// <summary>
        /// Structre that specifies a serial port type.
        /// </summary>
        /// <remarks>
        /// Bluetooth - Bluetooth is a wireless technology standard for exchanging data over short distances from fixed and mobile devices.
        /// Types of Bluetooth - classic Bluetooth and Bluetooth Low Energy.
        /// </remarks>
        public enum SerialPortTypesEnum
        {
            /// <summary>
            /// GetCOMPortType casts the platform layer's result by number, so these values must
            /// match that enum's order.
            /// </summary>
            Unknown = 0,
            Serial = 1,
            Bluetooth = 2,
            USB = 3,
            // The receiver's own USB virtual COM port; the platform layer names no device so.
            USB_VCP_BRIMETO = 4,
        }


        /// <summary>
        /// Specifies the number of stop bits used on the System.IO.Ports.SerialPort object.
        /// </summary>
        /// <remarks>
        /// The number of stop bits per byte.
        /// The default is one.
        /// </remarks>
        public enum StopBitsEnum
        {
            /// <summary>
            /// Cast by number to and from the platform layer's StopBitsEnum; OnePointFive is 3, not
            /// 1.5, so a numeric stop-bit count cannot be cast in directly.
            /// </summary>
            None = 0,
            One = 1,
            Two = 2,
            OnePointFive = 3,
        }

        public static PlatformTypesEnum Platform
        {
            get
            {
                // The cast relies on both enums sharing numeric values; the values here are fixed
                // so that WindowsDesktop and Android line up with the platform layer's own enum.
                return (PlatformTypesEnum)SerialPortPlatform.SerialPort.Platform;
            }
        }

        /// <summary>
        /// Gets the underlying System.IO.Stream.
        /// </summary>
        public System.IO.Stream BaseStream
        {
            get
            {
                return Instance.BaseStream;
            }
        }

        /// <summary>
        /// Gets or sets communication rate for serial port transmission of data.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return Instance.BaudRate;
            }
            set
            {
                Instance.BaudRate = value;
            }
        }

        /// <summary>
        /// Gets the number of bytes of data in the receive buffer.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return Instance.BytesToRead;
            }
        }

        /// <summary>
        /// Gets or sets number of data bits transmitted through the serial port.
        /// </summary>
        /// <remarks>
        /// The most common settings are 7 or 8 data bits per byte.
        /// </remarks>
        public int DataBits
        {
            get
            {
                return Instance.DataBits;
            }
            set
            {
                Instance.DataBits = value;
            }
        }

        /// <summary>
        /// Gets or sets the handshake protocol for serial port transmission of data using a value from System.IO.Ports.Handshake.
        /// </summary>
        /// <remarks>
        /// The handshake protocol defines how data transfer is regulated between the DTE and the DCE.
        /// It also sets the Xon Character (ASCII 17) and the Xoff Character (ASCII 19).
        /// The default is None. 
        /// </remarks>
        public HandshakeEnum Handshake
        {
            get
            {
                // Every getter and setter here forwards straight to the platform instance, so its
                // validation and defaults are what apply; this class adds none of its own.
                return (HandshakeEnum)Instance.Handshake;
            }
            set
            {
                Instance.Handshake = (SerialPortPlatform.SerialPort.HandshakeEnum)value;
            }
        }

        /// <summary>
        /// Gets or sets the value used to interpret the end of a call to the System.IO.Ports.SerialPort.ReadLine() and System.IO.Ports.SerialPort.WriteLine(System.String) methods.
        /// </summary>
        public string NewLine
        {
            get
            {
                return Instance.NewLine;
            }
            set
            {
                Instance.NewLine = value;
            }
        }

        /// <summary>
        /// Gets or sets the parity-checking protocol.
        /// </summary>
        public ParityEnum Parity
        {
            get
            {
                return (ParityEnum)Instance.Parity;
            }
            set
            {
                Instance.Parity = (SerialPortPlatform.SerialPort.ParityEnum)value;
            }
        }

        /// <summary>
        /// Gets or sets the port for communications, including but not limited to all available COM ports.
        /// </summary>
        public string PortName
        {
            get
            {
                return Instance.PortName;
            }
            set
            {
                Instance.PortName = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the SerialPort input buffer.
        /// </summary>
        public int ReadBufferSize
        {
            get
            {
                return Instance.ReadBufferSize;
            }
            set
            {
                Instance.ReadBufferSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the read timeout.
        /// </summary>
        /// <remarks>
        /// This property determines the time a read operation (like Read, ReadLine and ReadExisting)
        /// will block until they return immediately if no data is available.
        /// </remarks>
        public int ReadTimeout
        {
            get
            {
                return Instance.ReadTimeout;
            }
            set
            {
                Instance.ReadTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of bytes in the internal input buffer before a DataReceived event occurs.
        /// </summary>
        public int ReceivedBytesThreshold
        {
            get
            {
                return Instance.ReceivedBytesThreshold;
            }
            set
            {
                Instance.ReceivedBytesThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Request to Send (RTS) signal is enabled during serial communication.
        /// </summary>
        public bool RtsEnable
        {
            get
            {
                return Instance.RtsEnable;
            }
            set
            {
                Instance.RtsEnable = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard number of stopbits per byte.
        /// </summary>
        public StopBitsEnum StopBits
        {
            get
            {
                return (StopBitsEnum)Instance.StopBits;
            }
            set
            {
                Instance.StopBits = (SerialPortPlatform.SerialPort.StopBitsEnum)value;
            }
        }

        /// <summary>
        /// Gets or sets the write timeout.
        /// </summary>
        /// <remarks>
        /// This determines the time a write operation (like Write or
        /// WriteLine) will block until it returns. If this property is
        /// set to -1 a write operation waits infinitetely until the operation
        /// is finished.
        /// </remarks>
        public int WriteTimeout
        {
            get
            {
                return Instance.WriteTimeout;
            }
            set
            {
                Instance.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the underlying stream is opened.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return Instance.IsOpen;
            }
        }

        /// <summary>
        ///  Occurs when data is received through a port represented by the System.IO.Ports.SerialPort object.
        /// </summary>
        public event OnDataReceivedCallback OnDataReceived;

        /// <summary>
        /// Assigned once in each constructor and never replaced, so every member after construction
        /// can dereference it without a null check.
        /// </summary>
        private SerialPortPlatform.SerialPort Instance = null;

        public SerialPort()
        {
            // The handler is hooked immediately so that arrivals raised by the platform port are
            // passed on from the moment it exists, even before Open.
            Instance = new SerialPortPlatform.SerialPort();
            Instance.OnDataReceived += new SerialPortPlatform.OnDataReceivedCallback(this.SerialPort_DataReceived);
        }

        public SerialPort(string portName, int baudRate)
        {
            // Same wiring as the parameterless constructor; both constructors must subscribe, or
            // data-arrival notices from this instance are lost.
            Instance = new SerialPortPlatform.SerialPort(portName, baudRate);
            Instance.OnDataReceived += new SerialPortPlatform.OnDataReceivedCallback(this.SerialPort_DataReceived);
        }

        /// <summary>
        /// Opens a new serial port connection.
        /// </summary>
        public void Open()
        {
            Instance.Open();
        }

        /// <summary>
        /// Reads all immediately available bytes, based on the encoding, in both the stream
        /// and the input buffer of the SerialPort object.
        /// </summary>
        public string ReadExisting()
        {
            return Instance.ReadExisting();
        }

        /// <summary>
        /// Reads a byte from the SerialPort input buffer.
        /// </summary>
        public int ReadByte()
        {
            return Instance.ReadByte();
        }

        /// <summary>
        /// Writes a string to the serial port.
        /// </summary>
        public void Write(string text)
        {
            Instance.Write(text);
        }

        /// <summary>
        /// Writes a specified number of bytes to the serial port using data from a buffer.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            Instance.Write(buffer, offset, count);
        }

        /// <summary>
        /// Writes the specified string and the NewLine value to the output buffer.
        /// </summary>
        public void WriteLine(string text)
        {
            Instance.WriteLine(text);
        }

        /// <summary>
        /// Discards data from the serial driver's receive buffer.
        /// </summary>
        public void DiscardInBuffer()
        {
            Instance.DiscardInBuffer();
        }

        /// <summary>
        /// Closes the port connection and sets the System.IO.Ports.SerialPort.IsOpen property to false.
        /// </summary>
        public void Close()
        {
            Instance.Close();
        }

        /// <summary>
        /// Public only because the platform layer calls it through a delegate; calling it from
        /// outside raises OnDataReceived without any data having arrived.
        /// </summary>
        public void SerialPort_DataReceived()
        {
            // The null test skips the call when nothing is subscribed. Reading the field twice
            // means a subscriber removed on another thread between the test and the call can still
            // cause a null dereference.
            if (OnDataReceived != null) OnDataReceived();
        }

        /// <summary>
        /// Identifies serial port type.
        /// </summary>
        public SerialPortTypesEnum GetCOMPortType(string name)
        {
            // The name is handed to the platform layer unchanged; a name it does not recognise
            // comes back as whatever that layer returns, mapped by number onto Unknown, Serial,
            // Bluetooth or USB.
            return (SerialPortTypesEnum)Instance.GetCOMPortType(name);
        }
    }

    /// <summary>
    /// Carries no arguments: subscribers learn only that data arrived and must read it themselves,
    /// for example through BytesToRead and ReadExisting.
    /// </summary>
    public delegate void OnDataReceivedCallback();
}

using System;
using System.IO;
using SerialPortCrossPlatform;

namespace CommonLoader
{
    /// <summary>
    /// The link every operation shares: one serial port, the command sets that talk over it, the
    /// operation log and what the detection found.
    /// </summary>
    public static class Communication
    {
        public static SerialPort MySerialPort = new SerialPort();
        public static CommandsPASH MyPASHCommands = new CommandsPASH();
        public static CommandsDCOL MyDCOLCommands = new CommandsDCOL();
        public static CommandsXDLRadio MyXDLRadioCommands = new CommandsXDLRadio();
        public static StreamWriter MyLog = null;
        public static DetectingSettings MyDetectingSettings = new DetectingSettings();
        public static SerialPort.SerialPortTypesEnum MySerialPortType = SerialPort.SerialPortTypesEnum.Unknown;

        /// <summary>
        /// Arriving bytes go to the command set waiting for an answer; with none waiting they stay
        /// in the port for the next one.
        /// </summary>
        public static void MySerialPorts_DataReceived()
        {
            if (MyPASHCommands.MyCommandStatus == Commands.CommandStatusEnum.Sent)
                MyPASHCommands.ReadAnswer(MySerialPort);
            else if (MyXDLRadioCommands.MyCommandStatus == Commands.CommandStatusEnum.Sent)
                MyXDLRadioCommands.ReadAnswer(MySerialPort);
            else if (MyDCOLCommands.MyCommandStatus == Commands.CommandStatusEnum.Sent)
                MyDCOLCommands.ReadAnswer(MySerialPort);
        }
    }

    /// <summary>
    /// The receiver found by ProductDetection. PortName is the receiver port the host is on ('0' =
    /// unknown: all ports); an ExpirationDate of year 1 means none.
    /// </summary>
    public class DetectingSettings
    {
        public Receiver.ProductTypesEnum ModelName = Receiver.ProductTypesEnum.NONE;
        public string SerialNumber = "";
        public string PartNumber = "";
        public string FirmwareVersion = "";
        public DateTime FirmwareDate = new DateTime();
        public DateTime ExpirationDate = new DateTime();
        public char PortName = '0';
        public Receiver.RadioTypesEnum RadioType = Receiver.RadioTypesEnum.NONE;
    }
}

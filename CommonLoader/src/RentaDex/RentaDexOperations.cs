using System;
using System.IO;
using System.Timers;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;

using SerialPortCrossPlatform;
using CommonLoader;

namespace RentaDex
{
    /// <summary>
    /// Instances share one serial port, one log writer and the detected-model record through the
    /// static Communication class, so settings written by one operation are seen by the next
    /// whichever instance runs it; every operation except GetReceiverInfo refuses to start while
    /// that port is already open.
    /// </summary>
    public class RentaDexOperations
    {
        /// <summary>
        /// Appended to CommonApplicationData (or to MyDocuments off the Windows desktop platform)
        /// to form the default log folder, and to CommonApplicationData for the folder that
        /// receives the upgrade log after a firmware update.
        /// </summary>
        const string MyWorkingFolderPath = "/Brimeto/RentaDexTIM";
        /// <summary>
        /// Prefix of the daily log file: OpenLogFile appends an eight-digit date stamp and .log, so
        /// all operations run on the same day write into one file, each appending after the first.
        /// </summary>
        const string MyLogUpgradeFileName = "RentaDex";

        /// <summary>
        /// Receives progress values; ReportProgress forwards only values from 0 to 100 inclusive,
        /// so increments that push myProgress past 100 are dropped rather than clamped.
        /// </summary>
        public event ProgressCallback OnReportProgress;
        /// <summary>
        /// Receives StatusInformation XML built by FillXMLStatus, holding the numeric status code
        /// and its text from the status table; raised at each phase change of an operation.
        /// </summary>
        public event StatusCallback OnReportStatus;
        /// <summary>
        /// Receives one XML document at the end of each operation other than CancelOperation:
        /// OperationResults from FillXMLResult, or SystemInformation from FillXMLSystemInformation
        /// for GetReceiverInfo. On most paths it is raised after CloseAll has closed the port and
        /// the log.
        /// </summary>
        public event ResultCallback OnReportResult;

        /// <summary>
        /// Cancel request flag: cleared at the start of each operation, set by CancelOperation,
        /// tested by the radio polling loops, passed by value into each command call, and used by
        /// both XML result builders to turn any reported error into the cancelled code.
        /// </summary>
        private bool myCancel = false;
        /// <summary>
        /// Text of the last failure; when it is empty the XML builders fall back to the table text
        /// for the error code, so a failure path that leaves it empty still reports a readable
        /// string.
        /// </summary>
        private string myMessage = "";
        /// <summary>
        /// Set on every failure path; UpdateReceiverFirmware also reads it after the upload and the
        /// baud-rate restore to decide whether to stop before starting the upgrade.
        /// </summary>
        private bool myError = false;
        /// <summary>
        /// Running progress shared by all steps of one operation; each operation sets a starting
        /// value (1 or 5) and adds fixed increments, and helper steps such as
        /// ReadReceiverRadioSettings and SendOption keep adding to the same value.
        /// </summary>
        private int myProgress = 0;
        /// <summary>
        /// Lines of the firmware versions reply split on CRLF, kept from GetReceiverInfo so
        /// FillXMLSystemInformation can build the SubSystems element from them.
        /// </summary>
        private string[] myVERSIONElements = new string[0];
        /// <summary>
        /// Lines of the options reply split on CRLF; FillXMLSystemInformation turns the lines that
        /// match the option reply header into the Options element.
        /// </summary>
        private string[] myOPTIONElements = new string[0];
        private string myBluetoothName = "";
        /// <summary>
        /// Starts with the label and its surrounding spaces; the Bluetooth address field is
        /// appended to it and FillXMLSystemInformation trims the result, so an address XX is
        /// reported as MAC XX.
        /// </summary>
        private string myMACAddress = " MAC ";
        /// <summary>
        /// Field 3 of the hardware identifier reply, stored only once the reply splits into exactly
        /// five fields and that field is non-empty.
        /// </summary>
        private string myHID = "";
        /// <summary>
        /// Unknown until the power reply is read; a receiver that reports itself as a stock product
        /// returns success with this still Unknown, and OEM boards are set to External without a
        /// request.
        /// </summary>
        private RentaDexDefinitions.PowerTypeEnum myPowerType = RentaDexDefinitions.PowerTypeEnum.Unknown;

        /// <summary>
        /// Non-null only while GetReceiverInfo is detecting; CancelOperation checks it first, so a
        /// cancel during detection goes to this object and not to the upgrader.
        /// </summary>
        private ProductDetection myProductDetection = null;
        /// <summary>
        /// Non-null from the copy phase of UpdateReceiverFirmware until that method returns;
        /// CancelOperation forwards the cancel to it unless the receiver is already flashing.
        /// </summary>
        private UpgradeProductPASH myUpgradePASHProduct = null;
        /// <summary>
        /// True only between a successful StartUpgrade and the end of the wait for the
        /// identification reply; while it is true CancelOperation refuses and restores myCancel.
        /// </summary>
        private bool myIsReceiverUpgrading = false;
        /// <summary>
        /// Radio firmware identifier taken from field 15 of the radio parameter reply by
        /// ReadReceiverRadioSettings; it stays empty until that method has run on this instance,
        /// and SetRadioConfig rejects values containing V01.
        /// </summary>
        private string myRadioFWVersion = "";
        /// <summary>
        /// Settings read back from the receiver's radio; replaced with a fresh object before each
        /// read, and its MyIsValid flag is set only when the whole read succeeds, which decides
        /// whether FillXMLSystemInformation lists the settings or a radio error.
        /// </summary>
        private RadioConfiguration myReceiverRadioConfiguration = new RadioConfiguration();
        /// <summary>
        /// Settings parsed from the license XML file; replaced before each parse, then used as the
        /// values to write in SetRadioConfig and as the expected values in IsRadioUpdated.
        /// </summary>
        private RadioConfiguration myLicenseFileRadioConfiguration = new RadioConfiguration();

        public RentaDexOperations()
        {
            // These serial settings are shared through Communication, so every instance
            // reconfigures the same port; a port open for a running operation keeps its settings
            // and its one DataReceived subscription.
            if (Communication.MySerialPort.IsOpen) return;
            Communication.MySerialPort.DataBits = 8;
            Communication.MySerialPort.BaudRate = 115200;
            Communication.MySerialPort.RtsEnable = true;
            Communication.MySerialPort.ReadBufferSize = 50000;
            Communication.MySerialPort.NewLine = "\r\n";
            Communication.MySerialPort.StopBits = SerialPort.StopBitsEnum.One;
            Communication.MySerialPort.Parity = SerialPort.ParityEnum.None;
            // Removing the handler before adding it keeps a single subscription when several
            // instances are built while the port is closed; without the removal each constructor
            // would add one more handler.
            Communication.MySerialPort.OnDataReceived -= Communication.MySerialPorts_DataReceived;
            Communication.MySerialPort.OnDataReceived += Communication.MySerialPorts_DataReceived;
        }

        /// <summary>
        /// Detects the receiver on the named port, then reads its versions, power source, options,
        /// Bluetooth address, hardware identifier and, for part numbers containing -6, its radio
        /// settings, reporting everything in one SystemInformation result. It fills
        /// Communication.MyDetectingSettings and the instance reply caches that the other
        /// operations and the XML builder rely on, so it must run before them. Returns true on
        /// success, including the stock-product case, and false on any failure after reporting it.
        /// </summary>
        public bool GetReceiverInfo(string stringConnection, string logFilePath = null)
        {
            // Per-call state is reset so an earlier cancel or error does not carry into this run's
            // XML, where a leftover myCancel would force the cancelled code.
            myMessage = "";
            myError = false;
            myCancel = false;
            myPowerType = RentaDexDefinitions.PowerTypeEnum.Unknown;

            // Clearing the model before detection means a failed or cancelled detection leaves
            // NONE behind, and every later operation then stops with the no-receiver error instead
            // of acting on a stale model.
            Receiver.ProductTypesEnum model = Receiver.ProductTypesEnum.NONE;
            Communication.MyDetectingSettings.ModelName = model;
            // Detection always starts at 115200; the 921600 attempt further down runs only when
            // this first pass finds nothing on a USB virtual port.
            Communication.MySerialPort.BaudRate = 115200;

            {
                // When the log cannot be opened nothing has touched the port, so the result is
                // reported directly without CloseAll, carrying the reason OpenLogFile left in
                // myMessage.
                if (!OpenLogFile(logFilePath))
                {
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, myMessage, myPowerType).ToString());
                    return false;
                }
            }

            // The status string only feeds the log; hosts see the numeric code and the table text
            // sent through ReportStatus.
            string status = "Detecting receiver...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusConnecting).ToString());
            Communication.MyLog.WriteLine(string.Format("Detecting receiver on {0}...", stringConnection));
            myProgress = 5;
            ReportProgress(myProgress);

            // Find port where the receiver is connected
            Communication.MySerialPort.PortName = stringConnection;

            // The outcome is read afterwards from Communication.MyDetectingSettings.ModelName;
            // MyError marks a failure of the detection itself, while a port with no receiver
            // leaves the model at NONE and is handled by the switch further down.
            myProductDetection = new ProductDetection();
            myProductDetection.Detect(Communication.MyLog);
            // From here on every failure path closes the port and the log through CloseAll before
            // reporting.
            if (myProductDetection.MyError)
            {
                myMessage = "Fail to detect the receiver: " + myProductDetection.MyMessage;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                // Dropping the detector reference ends the window in which CancelOperation targets
                // detection.
                myProductDetection = null;
                return false;
            }

            // Any receiver on USB port? Trying at 921600 Bds...
            // We cannot know in advance if it is running at 921600Bds or not
            // Restart searching, forcing to 921600
            //--------------------------------------
            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE &&
                Communication.MySerialPort.GetCOMPortType(Communication.MySerialPort.PortName) == SerialPort.SerialPortTypesEnum.USB_VCP_BRIMETO)
            {
                // Only the combination of no model found and a USB virtual COM port enters this
                // retry; any other port type with no model falls through to the NONE case of the
                // switch and fails there.
                Communication.MyLog.WriteLine("Trying at 921600Bds...");

                // Close the COM port
                try
                {
                    if (Communication.MySerialPort.IsOpen)
                    {
                        // The port is closed before its baud rate changes, and the following
                        // Detect runs with the port set to the new rate.
                        Communication.MySerialPort.Close();
                    }
                }
                catch (Exception ex)
                {
                    myMessage = "Fail to close the COM Port: " + ex.Message;
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                    myProductDetection = null;
                    return false;
                }

                // Change the Bauds rate to 921600Bds
                Communication.MySerialPort.BaudRate = 921600;

                // Detect receiver
                myProductDetection.Detect(Communication.MyLog);
                if (myProductDetection.MyError)
                {
                    myMessage = "Fail to detect the receiver: " + myProductDetection.MyMessage;
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                    myProductDetection = null;
                    return false;
                }

                // Changing baud rate to 115200
                Communication.MyLog.WriteLine("Setting the baud rate to 115200Bds...");

                // Up to 10 attempts to move the receiver's port A from 921600 back to 115200.
                // After each attempt CheckingSerialCommunication sends an identification request
                // and closes the port on failure, so ChangeBaudRate reopens it on the next pass.
                // If every attempt fails the loop spends about 20 seconds in sleeps and raises
                // progress by 20.
                bool changed = false;
                string messageOut = "";
                int count = 0;
                do
                {
                    // The return value is not tested; success is judged only by whether the
                    // receiver answers at the new rate in the check that follows.
                    ChangeBaudRate('A', 115200, true);
                    changed = CheckingSerialCommunication(ref messageOut);

                    if (!changed)
                    {
                        myProgress += 2;
                        ReportProgress(myProgress);

						//Keep this code in case we find the part that may need to wait such a time
                        System.Threading.Thread.Sleep(2000);
                        // After a failed check the host side is set back to 921600 so the next
                        // command goes out at the rate the receiver is taken to be still using.
                        Communication.MySerialPort.BaudRate = 921600;
                        Communication.MyLog.WriteLine(string.Format("Fail to change the baud rate from 921600 to 115200Bds {0}.", count));
                    }

                    count++;
                } while (!changed && (count < 10));

                if (!changed)
                {
                    myMessage = "Fail to change the baud rate at 115200Bds";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                    myProductDetection = null;
                    return false;
                }

                // Detect receiver with 115200Bds
                Communication.MySerialPort.BaudRate = 115200;
                // The detector from the earlier passes is reused here, with its error flag cleared
                // before this third detection at 115200.
                myProductDetection.MyError = false;
                myProductDetection.Detect(Communication.MyLog);
                if (myProductDetection.MyError)
                {
                    myMessage = "Fail to detect the receiver: " + myProductDetection.MyMessage;
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                    myProductDetection = null;
                    return false;
                }
            }
            // End of: Any receiver on USB port? Trying at 921600 Bds...
            //--------------------------------------

            // Any receiver on port? Detected receiver on port 0, 1, 2 and 3...
            myProductDetection = null;
            // Only the eight listed models are supported. A model still NONE after all detection
            // passes reports a connection failure, and any other detected model reports an
            // unsupported device with its product name in the message.
            switch (Communication.MyDetectingSettings.ModelName)
            {
                case Receiver.ProductTypesEnum.SP20:
                case Receiver.ProductTypesEnum.SP30:
                case Receiver.ProductTypesEnum.TDC150:
                case Receiver.ProductTypesEnum.TDC650:
                case Receiver.ProductTypesEnum.R4s:
                case Receiver.ProductTypesEnum.SPS785:
                case Receiver.ProductTypesEnum.BP4:
                case Receiver.ProductTypesEnum.MPS865:
                    status = string.Format("{0} has been detected.", Receiver.GetProductName(Communication.MyDetectingSettings.ModelName));
                    break;
                case Receiver.ProductTypesEnum.NONE:
                    myMessage = "Fail to detect the receiver.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorConnectionFailed, myMessage, myPowerType).ToString());
                    return false;
                default:
                    myMessage = string.Format("This receiver {0} is not supported.", 
                    Receiver.GetProductName(Communication.MyDetectingSettings.ModelName));
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUnsupportedDevice, myMessage, myPowerType).ToString());
                    return false;
            }
            // End of: Any receiver on port? Detected receiver on port 0, 1, 2 and 3...

            Communication.MyLog.WriteLine(status);
            status = "Getting receiver info...";
            // From here the receiver is known, so progress moves in steps of 5 for each item read:
            // versions, power, options, Bluetooth and hardware identifier.
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRetrievingSysInfo).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);

            // Get receiver info
            try
            {
                // Firmware version
                if (Communication.MyPASHCommands.RequestVERSIONS(Communication.MySerialPort, myCancel)
                   != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to get VERSION.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                    return false;
                }
                // Commands leave their raw reply bytes in MyAnswer, decoded here as UTF-8; the
                // next request overwrites that buffer, so each reply is decoded right after its
                // own request.
                string answerVERSION = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                string[] separatingStrings = { "\r\n" };
                // StringSplitOptions.None keeps empty lines; FillXMLSystemInformation passes over
                // them because a line without a colon splits into a single field.
                myVERSIONElements = answerVERSION.Split(separatingStrings, System.StringSplitOptions.None);

                // Power
                Communication.MyLog.WriteLine("Getting Power info...");
                myProgress += 5;
                ReportProgress(myProgress);
                // OEM boards get no power request and are reported as externally powered.
                if (!Receiver.IsOEMBoard(Communication.MyDetectingSettings.ModelName))
                {
                    if (Communication.MyPASHCommands.RequestPowerParameters(Communication.MySerialPort, myCancel)
                        != Commands.CommandResultsEnum.OK)
                    {
                        string answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);

                        // A failed power request is not always an error: if the reply carries the
                        // stock-product text, the method ends successfully here without reading
                        // options, Bluetooth or hardware identifier, and the result is built with
                        // the power type still Unknown and myOPTIONElements as an earlier call
                        // left it.
                        if (answer.Contains("This is a STOCK product"))
                        {
                            Communication.MyLog.WriteLine("This is a STOCK product");
                            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusStockProduct).ToString());
                            CloseAll();
                            Communication.MySerialPortType = Communication.MySerialPort.GetCOMPortType(Communication.MySerialPort.PortName);
                            ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, myMessage, myPowerType).ToString());
                            return true;
                        }
                        else
                        {
                            myMessage = "Power request failed.";
                            myError = true;
                            Communication.MyLog.WriteLine(myMessage);
                            CloseAll();
                            ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                            return false;
                        }
                    }
                    string answerPower = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    string[] fieldsPower = answerPower.Split(new char[] { ',' });
                    // Field 2 of the comma-split power reply picks the source, counting the reply
                    // header as field 0: 2 means external, 1 or 0 battery, and any other value
                    // leaves the type Unknown.
                    if (fieldsPower[2] == "2")
                    {
                        myPowerType = RentaDexDefinitions.PowerTypeEnum.External;
                    }
                    else if (fieldsPower[2] == "1" || fieldsPower[2] == "0")
                    {
                        myPowerType = RentaDexDefinitions.PowerTypeEnum.Battery;
                    }
                }
                else
                {
                    myPowerType = RentaDexDefinitions.PowerTypeEnum.External;
                }

                // Option
                Communication.MyLog.WriteLine("Getting options...");
                myProgress += 5;
                ReportProgress(myProgress);
                if (Communication.MyPASHCommands.RequestOPTIONS(Communication.MySerialPort, myCancel)
                   != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to get OPTIONS.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                    return false;
                }
                string answerOPTION = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                // Reuses the CRLF separator from the versions reply; option lines are picked out
                // later by their content.
                myOPTIONElements = answerOPTION.Split(separatingStrings, System.StringSplitOptions.None);

                // Bluetooth MAC address
                Communication.MyLog.WriteLine("Getting Bluetooth MAC address...");
                myProgress += 5;
                ReportProgress(myProgress);
                // Same OEM test as the power step: OEM boards skip the Bluetooth query, so the MAC
                // label and the Bluetooth name keep whatever values they already held.
                if (!Receiver.IsOEMBoard(Communication.MyDetectingSettings.ModelName))
                {
                    if (Communication.MyPASHCommands.RequestBTH(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = "Request Bluetooth MAC address failed.";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                        return false;
                    }
                    string answerBlue = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    string[] fieldsBlue = answerBlue.Split(new char[] { ',' });
                    // Field 2 of the comma-split reply is the address and field 3 the Bluetooth
                    // name; a reply with fewer than four fields makes the indexing throw, and the
                    // outer catch reports a communication error.
                    myMACAddress += fieldsBlue[2];
                    myBluetoothName = fieldsBlue[3];
                }

                // Hardware identifier
                Communication.MyLog.WriteLine("Getting hardware identifier...");
                myProgress += 5;
                ReportProgress(myProgress);
                if (Communication.MyPASHCommands.RequestHardwareId(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request HID failed.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                    return false;
                }
                string answer91 = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                // Splitting on both comma and asterisk makes the checksum a separate last field,
                // so a reply shaped h,a,b,c*s gives exactly five fields with the identifier at
                // index 3.
                string[] fields91 = answer91.Split(new char[] { ',', '*' });

                // A reply with any other field count is rejected before field 3 is read.
                if (fields91.Length != 5)
                {
                    myMessage = string.Format("Answer HID not enough fields ({0}).", fields91.Length);
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                    return false;
                }
                if (fields91[3] == string.Empty)
                {
                    myMessage = "Empty hardware ID.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                    return false;
                }
                myHID = fields91[3];
            }
            catch (Exception ex)
            {
                myMessage = "Get receiver info failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myPowerType).ToString());
                return false;
            }

            // Part numbers containing -6 carry a radio; its settings are read now so the
            // SystemInformation result can list them and so myRadioFWVersion is set for a later
            // SetRadioConfig.
            if (Communication.MyDetectingSettings.PartNumber.Contains("-6"))
            {
                myReceiverRadioConfiguration = new RadioConfiguration();
                var result = ReadReceiverRadioSettings();
                if (result != RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    // A radio read failure still passes success as errorCode, so the full System
                    // block is built; FillXMLSystemInformation then writes the radio code as the
                    // top ErrorCode and, since the receiver configuration is not valid, repeats
                    // that code inside RadioConfig. The method still returns false although the
                    // XML carries receiver details.
                    ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, RentaDexDefinitions.TIMErrorString[RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSettingsRead], myPowerType, result).ToString());
                    return false;
                }
            }

            // Leave
            Communication.MyPASHCommands.ConfigureBacklight(Communication.MySerialPort, myCancel, 10);
            // CloseAll resumes the suspended output and closes the port and the log before the
            // result is reported, so an operation started by the host on that result finds the
            // port closed, as the other operations require.
            CloseAll();
            ReportResult(FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myPowerType).ToString());
            // The port type is recorded only on the two success exits, after the port has been
            // closed.
            Communication.MySerialPortType = Communication.MySerialPort.GetCOMPortType(Communication.MySerialPort.PortName);
            return true;
        }

        /// <summary>
        /// Flashes new firmware from filePath and fileName onto the receiver found by
        /// GetReceiverInfo. The steps run in a fixed order: make a timestamped temp folder, open
        /// the port and suspend output, process and validate the file, copy it into receiver
        /// memory, switch to 921600 where required, upload, switch back to 115200, wait, start the
        /// upgrade, wait for the receiver to answer again, then check alarms and version and fetch
        /// the upgrade log. Each failure reports OperationResults carrying the firmware path and
        /// returns false.
        /// </summary>
        public bool UpdateReceiverFirmware(string filePath, string fileName, string logFilePath = null)
        {
            const string myTrace = "UpdateReceiverFirmware";

            myMessage = "";
            myError = false;
            myCancel = false;
            // Cleared so a cancel before StartUpgrade succeeds is accepted; CancelOperation
            // refuses only while this flag is true.
            myIsReceiverUpgrading = false;
            // The requested firmware path goes into every result of this call, so the host can
            // match each result to its request.
            XElement xmlResult = new XElement("FirmwareName", Path.Combine(filePath, fileName));

            {
                if (!OpenLogFile(logFilePath))
                {
                    myError = true;
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            // Both checks depend on GetReceiverInfo, which leaves a model other than NONE and
            // closes the port; a missing detection or a port still open stops the upgrade before
            // anything is sent.
            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE)
            {
                myMessage = "No receiver detected.";
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "", myTrace, xmlResult).ToString());
                return false;
            }
            if (Communication.MySerialPort.IsOpen)
            {
                myMessage = string.Format("{0} is already opened.", Communication.MySerialPort.PortName);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "", myTrace, xmlResult).ToString());
                return false;
            }


            string status = "Validating the receiver firmware...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusFirmwareValidating).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress = 1;
            ReportProgress(myProgress);

            try
            {
                // Create the temporary folder
                string tempFolder = Path.GetTempPath();
                try
                {
                    // The folder name is the FWLoader prefix plus a timestamp down to the
                    // millisecond, so each run gets its own folder unless two start in the same
                    // millisecond; if building the path throws, the temp root itself is used.
                    tempFolder = Path.Combine(Path.GetTempPath(), string.Format("{0}{1}", "FWLoader", DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                }
                catch
                {
                    tempFolder = Path.GetTempPath();
                }
                // A folder of the same name is deleted with its contents so the upgrade starts
                // from an empty folder.
                if (Directory.Exists(tempFolder))
                {
                    try
                    {
                        Directory.Delete(tempFolder, true);
                    }
                    catch (Exception ex)
                    {
                        myMessage = string.Format("Delete Folder failed {0}", ex.Message);
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareManageTempFolder, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                }
                try
                {
                    Directory.CreateDirectory(tempFolder);
                }
                catch (Exception ex)
                {
                    myMessage = string.Format("Folder creation failed {0}", ex.Message);
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareManageTempFolder, "", myTrace, xmlResult).ToString());
                    return false;
                }
                // Existence is checked again after creation; this failure alone passes myMessage
                // into the result instead of leaving the table text for the code.
                if (!Directory.Exists(tempFolder))
                {
                    myMessage = "Fail to create the temporary folder. If you have a Windows Explorer opened on "
                            + tempFolder + ", please close it and retry.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareManageTempFolder, myMessage, myTrace, xmlResult).ToString());
                    return false;
                }

                // Start the COM Port
                Communication.MySerialPort.Open();
                // The short pause follows opening the port; SuspendOuput then stops output on the
                // detected port, or on all four ports when the detected port is '0', and
                // re-initialises the command helper.
                Thread.Sleep(200);
                SuspendOuput();

                Communication.MyPASHCommands.Initialize();
                Communication.MyDCOLCommands.Initialize();

                // Prepare the upgrade file
                Communication.MyLog.WriteLine("Processing the upgrade file...");
                ProcessUpgradeFile myUpgradeFile = new ProcessUpgradeFile();
                // ProcessUpgradeFile may rewrite filePath through the ref argument, and the
                // upgrader created next is built from that rewritten path.
                if (myUpgradeFile.Process(Communication.MyLog, ref filePath, fileName, tempFolder))
                {
                    Constants.DCOLUpgradeType upgradeFileType = myUpgradeFile.MyDCOLUpgradeType;
                    // A beta firmware only raises a status warning; the upgrade goes on.
                    if (myUpgradeFile.MyIsBetaVersion)
                    {
                        status = "Be careful, validity of this BETA version is 3 months.";
                        ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusFirmwareBetaDetected).ToString());
                        Communication.MyLog.WriteLine(status);
                    }
                }
                else
                {
                    myMessage = myUpgradeFile.MyMessage;
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareWrongFile, "", myTrace, xmlResult).ToString());
                    return false;
                }

                // Prepare upgrade
                status = "Copying the receiver firmware...";
                ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusFirmwareCopying).ToString());
                Communication.MyLog.WriteLine(status);
                myUpgradePASHProduct = new UpgradeProductPASH(filePath, fileName);
                // Upgrader progress flows through OnReportProgressUpdate, which replaces
                // myProgress with the upgrader's value rather than adding to it.
                myUpgradePASHProduct.OnReportProgress += OnReportProgressUpdate;

                // PrepareMemory is the copy phase; on failure the upgrader's message, error and
                // cancel flags are copied back so the result reflects a cancel the upgrader saw.
                if (myUpgradePASHProduct.PrepareMemory() == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareCopy, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    return false;
                }

                // Change baud rate to 921600
                if (Receiver.IsReceiverTypeTrotter(Communication.MyDetectingSettings.ModelName))
                {
                    // Only models for which Receiver.IsReceiverTypeTrotter is true switch to
                    // 921600 for the upload; if the switch fails, a switch back to 115200 is tried
                    // before closing so the receiver is not left at the higher rate.
                    Communication.MyLog.WriteLine("Setting the baud rate to 921600Bds...");
                    if (myUpgradePASHProduct.ChangeBaudRate('A', 921600, true) == false)
                    {
                        myMessage = myUpgradePASHProduct.MyMessage;
                        myError = myUpgradePASHProduct.MyError;
                        myCancel = myUpgradePASHProduct.MyCancel;
                        Communication.MyLog.WriteLine(myMessage);
                        myUpgradePASHProduct.ChangeBaudRate('A', 115200, true);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareCopy, "", myTrace, xmlResult).ToString());
                        myUpgradePASHProduct = null;
                        return false;
                    }
                }

                // Update the receiver
                string newFileName = "";
                // Four models have their model token in the file name replaced by mb2 for the
                // upload and start commands; for every other model newFileName stays empty, and
                // that empty string is what UploadTarFileToSP and StartUpgrade receive.
                if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP20)
                {
                    newFileName = fileName.Replace("sp20", "mb2");
                }
                else if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC150)
                {
                    newFileName = fileName.Replace("tdc150", "mb2");
                }
                else if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP30)
                {
                    newFileName = fileName.Replace("sp30", "mb2");
                }
                else if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC650)
                {
                    newFileName = fileName.Replace("tdc650", "mb2");
                }
                // An upload failure does not return at once: its state is copied back and the code
                // still goes on to restore 115200, and the combined error or cancel check after
                // that stops the upgrade.
                if (myUpgradePASHProduct.UploadTarFileToSP(Communication.MyDetectingSettings.FirmwareVersion, newFileName) == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                }

                // Stop upgrade
                if (Receiver.IsReceiverTypeTrotter(Communication.MyDetectingSettings.ModelName))
                {
                    Communication.MyLog.WriteLine("Setting the baud rate to 115200Bds...");
                    // Clearing the upgrader's own flag lets the restore commands run; myCancel on
                    // this instance is untouched, so the check after the loop still stops and
                    // reports the cancel.
                    if (myUpgradePASHProduct.MyCancel)
                    {
                        myUpgradePASHProduct.MyCancel = false; // we have to restore the baud rate, disable cancellation
                    }

                    // Same ten-attempt restore as in GetReceiverInfo, but through the upgrader's
                    // own ChangeBaudRate and CheckingSerialCommunication; attempt failures go to
                    // the debug output, and only the final failure reaches the log.
                    bool changed = false;
                    string messageOut = "";
                    int count = 0;
                    do
                    {
                        myUpgradePASHProduct.ChangeBaudRate('A', 115200, true);
                        changed = myUpgradePASHProduct.CheckingSerialCommunication(ref messageOut);

                        if (!changed)
                        {
                            myProgress += 2;
                            ReportProgress(myProgress);
                            
							//Keep this code in case we find the part that may need to wait such a time
                            System.Threading.Thread.Sleep(2000);
                            Communication.MySerialPort.BaudRate = 921600;
                            System.Diagnostics.Debug.WriteLine(string.Format("Fail to change the baud rate from 921600 to 115200Bds {0}.", count));
                        }

                        count++;
                    } while (!changed && (count < 10));

                    if (!changed)
                    {
                        myMessage = "Fail to change the baud rate at 115200Bds";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                    }
                }
                // Single exit point for an upload failure, a failed restore to 115200 and any
                // cancel raised so far; all three report the copy error code, which FillXMLResult
                // turns into the cancelled code when myCancel is set.
                if (myError || myCancel)
                {
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareCopy, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    return false;
                }

                // Start the OS updating
                status = "Firmware updating...";
                ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusFirmwareUpdating).ToString());
                Communication.MyLog.WriteLine(status);
                // A fixed ten-second wait separates the upload and baud restore from StartUpgrade.
                Thread.Sleep(10000);
                // Once StartUpgrade succeeds the receiver is flashing, so the flag set next makes
                // CancelOperation refuse until the identification reply arrives or the wait fails.
                if (myUpgradePASHProduct.StartUpgrade(newFileName) == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmware, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    return false;
                }

                // Cancel is not allowed from here
                myIsReceiverUpgrading = true;

                // Wait for the receiver
                Communication.MyLog.WriteLine("Waiting RID...");
                // WaitAndRequestRID fills fields with the split identification reply once the
                // receiver answers after restarting; field 3 of it is passed to CheckVersion.
                string[] fields = new string[0];
                if (myUpgradePASHProduct.WaitAndRequestRID(ref fields) == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmwareNoAnswer, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    myIsReceiverUpgrading = false;
                    return false;
                }

                // Check firmware update
                myIsReceiverUpgrading = false;
                // Cancel is accepted again from here; the check phase adds 1 to the upgrader's
                // progress so the host sees movement between the wait and the checks.
                status = "Firmware update checking...";
                ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusFirmwareChecking).ToString());
                Communication.MyLog.WriteLine(status);
                myUpgradePASHProduct.MyProgress += 1;
                myProgress = myUpgradePASHProduct.MyProgress;
                ReportProgress(myProgress);
                Communication.MyLog.WriteLine("Requesting alarms...");
                if (myUpgradePASHProduct.RequestAlarms() == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmware, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    return false;
                }
                Communication.MyLog.WriteLine("Checking version number...");
                // Field 3 of the identification reply received after the restart goes to the
                // upgrader's version check, and a mismatch is reported as an update failure.
                if (myUpgradePASHProduct.CheckVersion(fields[3]) == false)
                {
                    myMessage = myUpgradePASHProduct.MyMessage;
                    myError = myUpgradePASHProduct.MyError;
                    myCancel = myUpgradePASHProduct.MyCancel;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmware, "", myTrace, xmlResult).ToString());
                    myUpgradePASHProduct = null;
                    return false;
                }

                // Get upgrade log
                Communication.MyLog.WriteLine("Getting upload file...");
                // The upgrade log is written under the common application data working folder,
                // keyed by the serial number from detection; its outcome does not change the
                // result.
                myUpgradePASHProduct.GetUploadLog(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) 
                    + MyWorkingFolderPath, Communication.MyDetectingSettings.SerialNumber);

                myUpgradePASHProduct.MyProgress = 100;
                myProgress = myUpgradePASHProduct.MyProgress;
                ReportProgress(myProgress);
            }
            catch (Exception ex)
            {
                myMessage = "Update receiver failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorUpdateFirmware, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // Success
            Thread.Sleep(4000);
            // Four seconds pass before CloseAll resumes output on the restarted receiver and
            // closes the port and the log.
            CloseAll();
            ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myTrace, xmlResult).ToString());
            myUpgradePASHProduct = null;
            return true;
        }

        /// <summary>
        /// Requests cancellation of whatever this instance is running. It sets myCancel and
        /// forwards the request to the detector or the upgrader, whichever is alive, testing the
        /// detector first. Returns true when the request was recorded, true with no further action
        /// when no log is open, and false only while the receiver is flashing firmware, when the
        /// request is withdrawn.
        /// </summary>
        public bool CancelOperation()
        {
            myMessage = "";
            myError = false;
            myCancel = true;

            // Every operation closes and nulls the log in CloseAll, so a null log means nothing is
            // running; myCancel stays set until the next operation clears it at its start.
            if (Communication.MyLog == null)
            {
                return true;
            }

            string status = "Cancelling operation...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusCancellingOperation).ToString());
            Communication.MyLog.WriteLine(status);
            if (myProductDetection != null)
            {
                Communication.MyLog.WriteLine("Cancelling detection...");
                myProductDetection.MyCancel = true;
            }
            else if (myUpgradePASHProduct != null)
            {
                // Cancel is not allowed after upgrade
                if (myIsReceiverUpgrading)
                {
                    status = "Cancel is not allowed.";
                    ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusCancelIsNotAllowed).ToString());
                    Communication.MyLog.WriteLine(status);
                    // myCancel is restored so the running upgrade's final result is not turned
                    // into a cancelled result.
                    myCancel = false;
                    return false;
                }

                Communication.MyLog.WriteLine("Cancelling Upgrade...");
                // Before flashing starts, the upgrader's own flag carries the cancel into its
                // copy, baud change and upload steps, and the myCancel set above makes the final
                // result report cancelled.
                myUpgradePASHProduct.MyCancel = true;
            }
            return true;
        }

        /// <summary>
        /// Writes the radio settings from a license XML file into the receiver's radio: country
        /// code, power limit, channel spacing and the channel table, then saves and leaves command
        /// mode. The license file is parsed and validated before the port is opened, so a bad file
        /// never reaches the receiver. Each step after entering command mode tries to leave command
        /// mode on failure and reports its own error code.
        /// </summary>
        public bool SetRadioConfig(string filePath, string fileName, string logFilePath = null)
        {
            const string myTrace = "SetRadioConfig";

            myMessage = "";
            myError = false;
            myCancel = false;
            XElement xmlResult = new XElement("RadioConfigFileName", Path.Combine(filePath, fileName));

            {
                if (!OpenLogFile(logFilePath))
                {
                    myError = true;
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE)
            {
                myMessage = "No receiver detected.";
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "", myTrace, xmlResult).ToString());
                return false;
            }
            if (Communication.MySerialPort.IsOpen)
            {
                myMessage = string.Format("{0} is already opened.", Communication.MySerialPort.PortName);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "", myTrace, xmlResult).ToString());
                return false;
            }

            // Check the firmware of the Radio
            if (myRadioFWVersion.Contains("V01"))
            {
                // myRadioFWVersion comes from the last ReadReceiverRadioSettings run on this
                // instance; if no radio read has happened it is empty and this check passes.
                myMessage = string.Format("Firmware version of the radio module not supported ({0}).", myRadioFWVersion);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioReceiverNotSupported, "", myTrace, xmlResult).ToString());
                return false;
            }


            string status = "Parsing the radio license file...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRadioLicenseFileReading).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress = 1;
            ReportProgress(myProgress);


            // First parsing of the license file
            try
            {
                // A fresh configuration object keeps values from an earlier license file out of
                // this one; ReadReceiverLicenseFile fills it and marks it valid only on success.
                myLicenseFileRadioConfiguration = new RadioConfiguration();
                var result = ReadReceiverLicenseFile(Path.Combine(filePath, fileName));
                if (result != RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    // The parser's own error code (country code, power, spacing, band, frequency
                    // or read) goes straight into the result, with myMessage written to the log.
                    ReportResult(FillXMLResult(result, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                myMessage = "Parsing the radio license file failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead, myMessage, myTrace, xmlResult).ToString());
                return false;
            }


            // Update the radio
            status = "Updating the radio configuration...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRadioUpdatingSettings).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);
            try
            {
                Communication.MySerialPort.Open();
                Thread.Sleep(200);
                SuspendOuput();

                // Set only when field 19 of the radio parameter reply is 1W or 2W; together with a
                // 0.5 W license it triggers the extra power command after the radio settings are
                // saved.
                bool isDualRangeRadio = false;
                Communication.MyPASHCommands.Initialize();

                if (Communication.MyPASHCommands.RequestRadioSettings(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request radio parameter failed.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                    return false;
                }

                // Detecting if a 1W or 2W is connected
                // sometimes it takes up to 30 sec for the radio emd to answer
                int counter = 0;
                // Polls for the radio parameter reply up to 20 times. A poll with no answer adds 5
                // to progress, and continue jumps to the loop test, so counter counts empty polls.
                // A reply that arrives is validated and breaks out; the loop also stops once
                // myCancel is set.
                string[] fieldsDRP = new string[0];
                do
                {
                    if (!Communication.MyPASHCommands.GetAnswer(myCancel, 20))
                    {
                        counter++;
                        myProgress += 5;
                        ReportProgress(myProgress);
                        continue;
                    }

                    string answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    fieldsDRP = answer.Split(new char[] { ',', '*' });

                    // Split on comma and asterisk, only replies of 9, 25, 26 or 28 fields are
                    // accepted; field 4 names the radio module and field 5 gives its power state.
                    if (fieldsDRP.Length != 9 && fieldsDRP.Length != 25 && fieldsDRP.Length != 26 && fieldsDRP.Length != 28)
                    {
                        myMessage = string.Format("Answer RDP,PAR not enough fields ({0}).", fieldsDRP.Length);
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }

                    // NONE in field 4 means no radio module answered; a module name without the
                    // expected tag tested next is reported as unsupported.
                    if (fieldsDRP[4].Contains("NONE"))
                    {
                        myMessage = "Radio answers NONE";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }

                    if (!fieldsDRP[4].Contains("XDL"))
                    {
                        myMessage = string.Format("Radio module detected but not supported ({0}).", fieldsDRP[4]);
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }

                    if (fieldsDRP[19] == "1W" || fieldsDRP[19] == "2W")
                    {
                        isDualRangeRadio = true;
                    }

                    // OK detected
                    break;


                } while (counter < 20 && !myCancel);

                if (myCancel)
                {
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCancelled, "", myTrace, xmlResult).ToString());
                    return false;
                }

                // counter reaches 20 only when every poll came back empty, since a received reply
                // always breaks out before counter is raised.
                if (counter == 20)
                {
                    myMessage = "Radio detection timeout";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                    return false;
                }


                // This receiver firmware is OFF after a power up we need then to turn the radio ON
                if (fieldsDRP[5] == "OFF")
                {
                    // Turn the radio ON
                    if (Communication.MyPASHCommands.ConfigureRadioPowerState(Communication.MySerialPort, myCancel, true) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = "Turn ON the radio failed.";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                    // a delay is needed
                    Thread.Sleep(2000);
                }

                // Enter command mode
                Communication.MyXDLRadioCommands.Initialize();
                // From here on every failure first tries LeaveCommandMode so the radio is not left
                // in command mode, and appends a note to the message if that also fails.
                if (Communication.MyXDLRadioCommands.EnterCommandMode(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Enter command mode failed.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                    return false;
                }
                myProgress += 5;
                ReportProgress(myProgress);

                // Enter dealer mode
                if (Communication.MyXDLRadioCommands.EnterDealerMode(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Enter dealer mode failed.";
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                    return false;
                }
                // Country code, power limit and channel spacing all come from the license
                // configuration; each step adds 5 to progress and each failure reports its own
                // error code.
                myProgress += 5;
                ReportProgress(myProgress);

                // Config Country code
                if (Communication.MyXDLRadioCommands.ConfigureCountryCode(Communication.MySerialPort, myCancel, myLicenseFileRadioConfiguration.MyCountryCode,
                    false) != Commands.CommandResultsEnum.OK)
                {

                    myMessage = string.Format("Configure Country Code failed: {0}", myLicenseFileRadioConfiguration.MyCountryCode.ToString());
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetCountryCode, "", myTrace, xmlResult).ToString());
                    return false;
                }
                myProgress += 5;
                ReportProgress(myProgress);

                // Config power limit
                if (Communication.MyXDLRadioCommands.ConfigurePowerLimitLevel(Communication.MySerialPort, myCancel, myLicenseFileRadioConfiguration.MyRFPowerLimit) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = string.Format("Configure power limit failed: {0}", myLicenseFileRadioConfiguration.MyRFPowerLimit.ToString());
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetPowerLevel, "", myTrace, xmlResult).ToString());
                    return false;
                }
                myProgress += 5;
                ReportProgress(myProgress);

                // Config channel spacing
                if (Communication.MyXDLRadioCommands.ConfigureChannelBandWidth(Communication.MySerialPort, myCancel, myLicenseFileRadioConfiguration.MyChannelBandwidth,
                    false) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = string.Format("Configure channel spacing failed: {0}", myLicenseFileRadioConfiguration.MyChannelBandwidth.ToString());
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetChannelSpacing, "", myTrace, xmlResult).ToString());
                    return false;
                }
                // The frequency table is cleared next, so after the writes that follow the radio
                // holds only the channels written from the license.
                myProgress += 5;
                ReportProgress(myProgress);

                // Delete channel table
                if (Communication.MyXDLRadioCommands.DeleteFrequencyTable(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Reset frequency table failed.";
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioResetChannelTable, "", myTrace, xmlResult).ToString());
                    return false;
                }
                myProgress += 5;
                ReportProgress(myProgress);

                // Config channel table
                for (int frequencyIndex = 0; frequencyIndex < myLicenseFileRadioConfiguration.MyFrequenciesTable.Length; frequencyIndex++)
                {
                    // License entries with both frequencies zero are skipped; the radio channel
                    // number is the array index plus one, cast to byte, so index 0 is written as
                    // channel 1.
                    if (myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency == 0
                       && myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency == 0)
                    {
                        continue;
                    }
                    if (Communication.MyXDLRadioCommands.ConfigureRXFrequency(Communication.MySerialPort, myCancel, (byte)(frequencyIndex + 1),
                               myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = string.Format("Configure RX frequency failed for channel {0}: {1}", frequencyIndex + 1, myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency);
                        myError = true;
                        if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                        {
                            myMessage += "Fail to leave command mode.";
                        }
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetChannelTable, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                    // Each written channel adds 1 to progress after its RX write; the TX write
                    // adds nothing.
                    myProgress++;
                    ReportProgress(myProgress);
                    if (Communication.MyXDLRadioCommands.ConfigureTXFrequency(Communication.MySerialPort, myCancel, (byte)(frequencyIndex + 1),
                        myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = string.Format("Configure TX frequency failed {0}: {1}", frequencyIndex + 1, myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency);
                        myError = true;
                        if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                        {
                            myMessage += "Fail to leave command mode.";
                        }
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetChannelTable, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                }
                myProgress += 5;
                ReportProgress(myProgress);

                // Set current channel to 1
                if (Communication.MyXDLRadioCommands.SetCurrentChannelTo1(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Set current channel to #1 failed.";
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, false) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSetCurrentChannel, "", myTrace, xmlResult).ToString());
                    return false;
                }

                // Save config
                if (Communication.MyXDLRadioCommands.SaveConfiguration(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                {
                    // The save failure and the final leave failure do not try to leave command
                    // mode again and report myMessage text in the result; the final leave passes
                    // true as its third argument, while the error-path leave calls pass false.
                    myMessage = "Fail to save the configuration.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, myMessage, myTrace, xmlResult).ToString());
                    return false;
                }

                // Exit dealer VRF
                if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, true, false) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to leave command mode.";
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, myMessage, myTrace, xmlResult).ToString());
                    return false;
                }

                // Change power level
                if (myLicenseFileRadioConfiguration.MyRFPowerLimit == CommandsXDLRadio.PowerEnum.Watt_0_5
                    && isDualRangeRadio)
                {

                    // Only a 0.5 W license on a radio that reported 1W or 2W sends this literal
                    // receiver command, waiting for the acknowledgement prefix given as the second
                    // string.
                    if (Communication.MyPASHCommands.RequestSendCommand(Communication.MySerialPort, myCancel,
                                            "$PASHS,RDP,PAR,D,XDL,1,,,,,,,0\r\n", "$PASHR,ACK") != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = "Fail to Set the current power to 0.5W.";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessage = "Updating the radio failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioCommunication, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // Success
            CloseAll();
            ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myTrace, xmlResult).ToString());
            return true;
        }

        /// <summary>
        /// Checks whether the receiver's radio already matches a license file: parses the file,
        /// reads the radio back, and compares country code, power limit, channel spacing and each
        /// channel's RX and TX frequency in that order, stopping at the first difference. The
        /// result element reads False on every failure, a mismatch included, and True only when all
        /// values match.
        /// </summary>
        public bool IsRadioUpdated(string filePath, string fileName, string logFilePath = null)
        {
            const string myTrace = "IsRadioUpdated";

            myMessage = "";
            myError = false;
            myCancel = false;
            XElement xmlResult = new XElement("RadioConfigUpToDate", "False");

            {
                if (!OpenLogFile(logFilePath))
                {
                    myError = true;
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE)
            {
                myMessage = "No receiver detected.";
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "", myTrace, xmlResult).ToString());
                return false;
            }
            if (Communication.MySerialPort.IsOpen)
            {
                myMessage = string.Format("{0} is already opened.", Communication.MySerialPort.PortName);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "", myTrace, xmlResult).ToString());
                return false;
            }

            string status = "Parsing the radio license file...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRadioLicenseFileReading).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress = 1;
            ReportProgress(myProgress);


            // First parsing of the license file
            try
            {
                myLicenseFileRadioConfiguration = new RadioConfiguration();
                var result = ReadReceiverLicenseFile(Path.Combine(filePath, fileName));
                if (result != RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(result, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                myMessage = "Parsing the radio license file failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // In the receiver radio settings
            status = "Reading the radio receiver settings...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRadioSettingsReading).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);
            try
            {

                // The receiver's radio settings are read back through ReadReceiverRadioSettings,
                // which also refreshes myRadioFWVersion used by SetRadioConfig.
                Communication.MySerialPort.Open();
                Thread.Sleep(200);
                SuspendOuput();
                Communication.MyPASHCommands.Initialize();
                myReceiverRadioConfiguration = new RadioConfiguration();
                var result = ReadReceiverRadioSettings();
                if (result != RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(result, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                myMessage = "Read radio configuration failed: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioSettingsRead, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // Check that all has been written correctly
            status = "Checking the values...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusRadioCheckingSettings).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);

            // CHA
            if (myLicenseFileRadioConfiguration.MyCountryCode != myReceiverRadioConfiguration.MyCountryCode)
            {
                // The first difference ends the check, with the license value followed by the
                // radio value in brackets in the message.
                myMessage = string.Format("Country code needs to be updated. Should be {0} ({1})", myLicenseFileRadioConfiguration.MyCountryCode.ToString(),
                    myReceiverRadioConfiguration.MyCountryCode.ToString());
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "", myTrace, xmlResult).ToString());
                return false;
            }
            myProgress += 2;
            ReportProgress(myProgress);

            // RFP
            if (myLicenseFileRadioConfiguration.MyRFPowerLimit != myReceiverRadioConfiguration.MyRFPowerLimit)
            {
                myMessage = string.Format("Power limit needs to be updated. Should be {0} ({1})", myLicenseFileRadioConfiguration.MyRFPowerLimit.ToString(),
                    myReceiverRadioConfiguration.MyRFPowerLimit.ToString());
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "", myTrace, xmlResult).ToString());
                return false;
            }
            myProgress += 2;
            ReportProgress(myProgress);

            // CHS
            if (myLicenseFileRadioConfiguration.MyChannelBandwidth != myReceiverRadioConfiguration.MyChannelBandwidth)
            {
                myMessage = string.Format("Channel spacing needs to be updated. Should be {0} ({1})", myLicenseFileRadioConfiguration.MyChannelBandwidth.ToString(),
                    myReceiverRadioConfiguration.MyChannelBandwidth.ToString());
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "", myTrace, xmlResult).ToString());
                return false;
            }

            // Table
            for (int frequencyIndex = 0; frequencyIndex < myLicenseFileRadioConfiguration.MyFrequenciesTable.Length; frequencyIndex++)
            {
                myProgress++;
                ReportProgress(myProgress);
                // Every table slot is compared, including slots the license leaves at zero, so a
                // channel left on the radio in such a slot counts as a mismatch; progress rises by
                // 1 before each RX and each TX comparison.
                if (myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency != myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency)
                {
                    myMessage = string.Format("RX frequency needs to be updated for channel #{0}. Should be {1} ({2})", frequencyIndex + 1,
                            myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency, myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency);
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "", myTrace, xmlResult).ToString());
                    return false;
                }
                myProgress++;
                ReportProgress(myProgress);

                if (myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency != myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency)
                {
                    myMessage = string.Format("TX frequency needs to be updated for channel #{0}. Should be {1} ({2})", frequencyIndex + 1,
                            myLicenseFileRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency, myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency);
                    myError = true;
                    Communication.MyLog.WriteLine(myMessage);
                    CloseAll();
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioNotUpdatedCorrectly, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            // Success
            CloseAll();
            // The result element is replaced only here, so every earlier exit reports
            // RadioConfigUpToDate as False.
            xmlResult = new XElement("RadioConfigUpToDate", "True");
            ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myTrace, xmlResult).ToString());
            return true;
        }

        /// <summary>
        /// Installs one or more option passcodes joined by '-' and, for three of the models, runs a
        /// configuration reset afterwards while relaying its progress. The passcodes are sent in
        /// order and the first failure stops the rest.
        /// </summary>
        public bool SetOption(string passcode, string logFilePath = null)
        {
            const string myTrace = "SetOption";

            myMessage = "";
            myError = false;
            myCancel = false;
            XElement xmlResult = new XElement("OptionPassword", passcode);

            {
                if (!OpenLogFile(logFilePath))
                {
                    myError = true;
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE)
            {
                myMessage = "No receiver detected.";
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "", myTrace, xmlResult).ToString());
                return false;
            }
            if (Communication.MySerialPort.IsOpen)
            {
                myMessage = string.Format("{0} is already opened.", Communication.MySerialPort.PortName);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "", myTrace, xmlResult).ToString());
                return false;
            }
            string status = "Checking the passcode format...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusOptionsCheckingFormat).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress = 5;
            ReportProgress(myProgress);
            string[] passcodes = passcode.Split(new char[] { '-' });
            // Each passcode is 13 characters, so n passcodes joined by n - 1 dashes must total 13n
            // + n - 1 characters: one code is 13 long, two codes with one dash are 27.
            if (passcode.Length != ((13 * passcodes.Length) + passcodes.Length - 1))
            {
                myMessage = string.Format("Bad passcode {0}, length is {1} (#{2} '-')", passcode, passcode.Length, passcodes.Length - 1);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsPasscodeLength, "", myTrace, xmlResult).ToString());
                return false;
            }

            status = "Installing the option...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusOptionsInstalling).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);

            // Send the option
            try
            {
                Communication.MySerialPort.Open();

                SuspendOuput();

                Communication.MyPASHCommands.Initialize();
                // Passcodes go to the receiver one at a time in the order given.
                foreach (string inputPasscode in passcodes)
                {
                    // The label argument is always empty here; SendOption sets myMessage on
                    // failure, which is logged before the installation error is reported.
                    if (SendOption("", inputPasscode) == false)
                    {
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsInstallation, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                }

                // Display an OptionReset progress bar
                if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SPS785 ||
                    Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP30 ||
                    Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC650)
                {
                    // The handler is attached only for the reset and removed on both exits and in
                    // the catch, so resets run elsewhere later do not advance this instance's
                    // progress.
                    OptionManagement.OnProgress += OnOptionResetProgress;
                    if (OptionManagement.ResettingConfiguration(Communication.MyLog, ref myError, ref myMessage) == false)
                    {
                        OptionManagement.OnProgress -= OnOptionResetProgress;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsInstallation, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                    OptionManagement.OnProgress -= OnOptionResetProgress;
                }
            }
            catch (Exception ex)
            {
                OptionManagement.OnProgress -= OnOptionResetProgress;
                myMessage = "Fail to install the option: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsInstallation, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // Success
            CloseAll();
            ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myTrace, xmlResult).ToString());
            return true;
        }

        /// <summary>
        /// Asks the receiver whether each '-'-separated passcode is installed, after the same
        /// length check as SetOption. Every passcode must report installed for success; the result
        /// element stays False until then.
        /// </summary>
        public bool IsOptionInstalled(string passcode, string logFilePath = null)
        {
            const string myTrace = "IsOptionInstalled";

            myMessage = "";
            myError = false;
            myCancel = false;
            XElement xmlResult = new XElement("OptionUpToDate", "False");

            {
                if (!OpenLogFile(logFilePath))
                {
                    myError = true;
                    ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorLogFailed, "", myTrace, xmlResult).ToString());
                    return false;
                }
            }

            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.NONE)
            {
                myMessage = "No receiver detected.";
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorNoReceiverDetected, "", myTrace, xmlResult).ToString());
                return false;
            }
            if (Communication.MySerialPort.IsOpen)
            {
                myMessage = string.Format("{0} is already opened.", Communication.MySerialPort.PortName);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCOMportIsOpen, "", myTrace, xmlResult).ToString());
                return false;
            }
            string status = "Checking the passcode format...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusOptionsCheckingFormat).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress = 5;
            ReportProgress(myProgress);
            string[] passcodes = passcode.Split(new char[] { '-' });
            if (passcode.Length != ((13 * passcodes.Length) + passcodes.Length - 1))
            {
                myMessage = string.Format("Bad passcode {0}, length is {1} (#{2} '-')", passcode, passcode.Length, passcodes.Length - 1);
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsPasscodeLength, "", myTrace, xmlResult).ToString());
                return false;
            }

            status = "Checking the option into the receiver...";
            ReportStatus(FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum.TIMStatusOptionsChecking).ToString());
            Communication.MyLog.WriteLine(status);
            myProgress += 5;
            ReportProgress(myProgress);

            // Check if the option is already installed and activated
            try
            {
                Communication.MySerialPort.Open();
                Thread.Sleep(200);

                SuspendOuput();

                Communication.MyPASHCommands.Initialize();
                foreach (string inputPasscode in passcodes)
                {
                    if (Communication.MyPASHCommands.RequestCheckOption(Communication.MySerialPort, myCancel, inputPasscode) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = "Check option request failed.";
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, myMessage, myTrace, xmlResult).ToString());
                        return false;
                    }
                    string answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    string[] fields = answer.Split(new char[] { ',', '*' });

                    // A check reply split on comma and asterisk must have 7 or 8 fields; field 4
                    // names the option, and field 5 must be exactly 1 for the option to count as
                    // installed.
                    if (fields.Length != 7 && fields.Length != 8)
                    {
                        myMessage = string.Format("Check option request failed. Wrong number of elements: {0}", fields.Length);
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication, "", myTrace, xmlResult).ToString());
                        return false;
                    }

                    if (fields[5] != "1")
                    {
                        myMessage = string.Format("Option {0}-{1} is not installed: {2}.", fields[4], inputPasscode, fields[5]);
                        myError = true;
                        Communication.MyLog.WriteLine(myMessage);
                        CloseAll();
                        ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsNotInstalled, "", myTrace, xmlResult).ToString());
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                myMessage = "Fail to Check the option: " + ex.Message;
                myError = true;
                Communication.MyLog.WriteLine(myMessage);
                CloseAll();
                ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorOptionsCheck, myMessage, myTrace, xmlResult).ToString());
                return false;
            }

            // Success
            CloseAll();
            xmlResult = new XElement("OptionUpToDate", "True");
            ReportResult(FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess, "", myTrace, xmlResult).ToString());
            return true;
        }

        /// <summary>
        /// Receives the upgrader's absolute progress and adopts it, so after the copy phase
        /// myProgress follows the upgrader instead of this class's own increments.
        /// </summary>
        private void OnReportProgressUpdate(int progress)
        {
            myProgress = progress;
            ReportProgress(myProgress);
        }

        /// <summary>
        /// Builds the status XML from the enum's integer value and its text in the status table.
        /// </summary>
        private XElement FillXMLStatus(RentaDexDefinitions.TIMStatusCodeEnum statusCode)
        {
            XElement xml = new XElement("StatusInformation");
            xml.Add(new XElement("StatusCode", string.Format("{0}", (int)statusCode)));
            xml.Add(new XElement("StatusString", RentaDexDefinitions.TIMStatusString[statusCode]));
            return xml;
        }

        /// <summary>
        /// Builds the OperationResults XML used by every operation except GetReceiverInfo. A
        /// pending cancel overrides both code and message, an empty message is replaced by the
        /// table text for the final code, and the operation name and optional result element come
        /// last. Example: an upload failure with myCancel set reports the cancelled code and text,
        /// not the copy error.
        /// </summary>
        private XElement FillXMLResult(RentaDexDefinitions.TIMErrorCodeEnum errorCode, string message, string operationName, XElement xmlResult)
        {
            XElement xml = new XElement("OperationResults");
            if (myCancel)
            {
                errorCode = RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCancelled;
                message = RentaDexDefinitions.TIMErrorString[errorCode];
            }
            xml.Add(new XElement("ErrorCode", string.Format("{0}", (int)errorCode)));
            if (message == "")
            {
                xml.Add(new XElement("ErrorString", RentaDexDefinitions.TIMErrorString[errorCode]));
            }
            else
            {
                xml.Add(new XElement("ErrorString", message));
            }
            xml.Add(new XElement("OperationName", operationName));
            if (xmlResult != null)
            {
                xml.Add(xmlResult);
            }
            return xml;
        }

        /// <summary>
        /// Builds the SystemInformation XML for GetReceiverInfo. The top level carries ErrorCode,
        /// ErrorString, product name, serial number, part number and power source; the System block
        /// with firmware, subsystems, options and radio details is added only when errorCode is
        /// success. If any step throws, the catch appends a fallback set of the same top-level
        /// elements with the exception text.
        /// </summary>
        private XElement FillXMLSystemInformation(RentaDexDefinitions.TIMErrorCodeEnum errorCode, string message, RentaDexDefinitions.PowerTypeEnum powerType,
                                                 RentaDexDefinitions.TIMErrorCodeEnum radioErrorCode = RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
        {
            XElement xml = new XElement("SystemInformation");
            XElement system = new XElement("System");

            try
            {
                if (myCancel)
                {
                    errorCode = RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCancelled;
                    message = RentaDexDefinitions.TIMErrorString[errorCode];
                }
                // A radio failure code replaces the top ErrorCode while ErrorString still comes
                // from errorCode and message, so GetReceiverInfo can pass success plus a radio
                // code and still get the System block.
                if (radioErrorCode != RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    xml.Add(new XElement("ErrorCode", string.Format("{0}", (int)radioErrorCode)));
                }
                else
                {
                    xml.Add(new XElement("ErrorCode", string.Format("{0}", (int)errorCode)));
                }
                if (message == "")
                {
                    xml.Add(new XElement("ErrorString", RentaDexDefinitions.TIMErrorString[errorCode]));
                }
                else
                {
                    xml.Add(new XElement("ErrorString", message));
                }
                xml.Add(new XElement("ProductName", Receiver.GetProductName(Communication.MyDetectingSettings.ModelName)));
                xml.Add(new XElement("SerialNumber", Communication.MyDetectingSettings.SerialNumber));
                xml.Add(new XElement("ProductNumber", Communication.MyDetectingSettings.PartNumber));
                xml.Add(new XElement("PowerSource", powerType.ToString()));
                if (errorCode == RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess)
                {
                    int countPipe = 0;

                    string FirmwareVersion = Communication.MyDetectingSettings.FirmwareVersion;
                    foreach (char c in FirmwareVersion)
                    {
                        if (c == '.') { countPipe += 1; }
                    }
                    if (countPipe == 2)
                    {
                        string[] parts = Communication.MyDetectingSettings.FirmwareVersion.Split(new char[] { '.' });
                        system.Add(new XElement("FirmwareVersion", string.Format("{0}.{1}.0.{2}", parts[0], parts[1], parts[2])));
                    }
                    else
                    {
                        system.Add(new XElement("FirmwareVersion", Communication.MyDetectingSettings.FirmwareVersion));
                    }
                    // Dates are written day/month/year; the 00 format sets a minimum of two
                    // digits, so days and months are zero-padded and a four-digit year stays four
                    // digits.
                    system.Add(new XElement("FirmwareDate", string.Format("{0:00}/{1:00}/{2:00}",
                           Communication.MyDetectingSettings.FirmwareDate.Day, Communication.MyDetectingSettings.FirmwareDate.Month,
                           Communication.MyDetectingSettings.FirmwareDate.Year)));
                    // Year 1 is the year of a default DateTime and is taken to mean no expiration
                    // date, which yields an empty FirmwareWarranty element.
                    if (Communication.MyDetectingSettings.ExpirationDate.Year != 1)
                    {
                        system.Add(new XElement("FirmwareWarranty", string.Format("{0:00}/{1:00}/{2:00}",
                            Communication.MyDetectingSettings.ExpirationDate.Day, Communication.MyDetectingSettings.ExpirationDate.Month,
                             Communication.MyDetectingSettings.ExpirationDate.Year)));
                    }
                    else
                    {
                        system.Add(new XElement("FirmwareWarranty", ""));
                    }

                    XElement subsystems = new XElement("SubSystems");
                    // Each stored versions line becomes one subsystem named after the text before
                    // its first colon. Lines with the restricted-region marker, lines with no
                    // colon, and the version and expiration header lines are passed over.
                    foreach (string versionElement in myVERSIONElements)
                    {
                        if (versionElement.Contains("REGION RESTRICTED"))
                        {
                            continue;
                        }
                        string[] fields = versionElement.Split(new char[] { ':' });
                        if (fields.Length == 1)
                        {
                            continue;
                        }
                        if (fields[0].Contains("VERSION") || fields[0].Contains("EXPIRATION"))
                        {
                            continue;
                        }
                        // The element name comes straight from reply text with spaces removed;
                        // text that is not a valid XML name makes XElement throw, and the catch
                        // then returns the fallback XML without the System block.
                        XElement xmlSubSystem = new XElement(fields[0].Replace(" ", string.Empty));
                        // GSM lines use field 2 without the IMEI label as firmware version, and
                        // field 1 without VER plus the IMEI field 3 as description, so the line
                        // needs at least four colon-separated fields.
                        if (fields[0].Contains("GSM"))
                        {
                            // GSM: VER 0 U4.20.0 ANT IMEI 000000000000000 SN 0,Modem
                            xmlSubSystem.Add(new XElement("FWVersion", fields[2].Trim().Replace("IMEI", string.Empty)));
                            xmlSubSystem.Add(new XElement("Description", fields[1].Replace("VER", string.Empty).Trim()
                                 + " IMEI" + fields[3]));
                        }
                        else if (fields[0].Contains("BT"))
                        {
                            // The Bluetooth subsystem's description is the MAC label built in
                            // GetReceiverInfo.
                            xmlSubSystem.Add(new XElement("FWVersion", fields[1].Trim()));
                            xmlSubSystem.Add(new XElement("Description", myMACAddress.Trim()));
                        }
                        else
                        {
                            // With only a name and one value, control characters and characters
                            // past the printable ASCII range are turned into spaces before
                            // trimming; with more fields the trimmed first value and the untrimmed
                            // second are joined, because a colon inside the value split it in two.
                            if (fields.Length <= 2)
                            {
                                char[] charArray = fields[1].ToCharArray();
                                int index = 0;
                                foreach (char character in charArray)
                                {
                                    if (character < 0x20 || character > 0x7e)
                                    {
                                        charArray[index] = ' ';
                                    }
                                    index++;
                                }
                                string str = new string(charArray);
                                xmlSubSystem.Add(new XElement("FWVersion", str.Trim()));
                            }
                            else
                            {
                                xmlSubSystem.Add(new XElement("FWVersion", fields[1].Trim() + fields[2]));
                            }
                            xmlSubSystem.Add(new XElement("Description", ""));
                        }
                        subsystems.Add(xmlSubSystem);
                    }
                    system.Add(subsystems);

                    XElement options = new XElement("Options");
                    foreach (string optionElement in myOPTIONElements)
                    {
                        // Option lines are recognised by the option reply header, excluding the
                        // serial-number line; field 3 with spaces removed names the element, field
                        // 2 is the ID, and field 4 up to the asterisk is the code.
                        if (optionElement.Contains("$PASHR,OPTION") == true && optionElement.Contains("SERIAL NUMBER") == false)
                        {
                            string[] fieldsOption = optionElement.Split(new char[] { ',' });
                            XElement xmlOption = new XElement("Option_" + fieldsOption[3].Replace(" ", string.Empty));
                            xmlOption.Add(new XElement("ID", fieldsOption[2]));
                            string[] fields = fieldsOption[4].Split(new char[] { '*' });
                            xmlOption.Add(new XElement("Code", fields[0]));
                            options.Add(xmlOption);
                        }
                    }
                    system.Add(options);

                    // Radio
                    if (Communication.MyDetectingSettings.PartNumber.Contains("-6"))
                    {
                        XElement xmlConfig = new XElement("RadioConfig");
                        // Radio details are listed only when the last radio read succeeded;
                        // otherwise RadioConfig holds the radio error code and its table text.
                        // Channel Number is the zero-based index, and channels with both
                        // frequencies zero are left out.
                        if (myReceiverRadioConfiguration.MyIsValid)
                        {
                            xmlConfig.Add(new XElement("RadioClass", "450MHz"));
                            xmlConfig.Add(new XElement("RadioFWID", myRadioFWVersion));
                            xmlConfig.Add(new XElement("CountryCode", CommandsXDLRadio.CountryCodeString[myReceiverRadioConfiguration.MyCountryCode]));
                            xmlConfig.Add(new XElement("ChannelSpacing", CommandsXDLRadio.ChannelBandwidthString[myReceiverRadioConfiguration.MyChannelBandwidth]));
                            xmlConfig.Add(new XElement("RFPowerLevel", CommandsXDLRadio.PowerLimitString[myReceiverRadioConfiguration.MyRFPowerLimit]));
                            XElement xmlFrequencies = new XElement("FrequencyTable");
                            for (int frequencyIndex = 0; frequencyIndex < myReceiverRadioConfiguration.MyFrequenciesTable.Length; frequencyIndex++)
                            {
                                if (myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency != 0
                                   || myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency != 0)
                                {
                                    XElement xmlChannel = new XElement("Channel");
                                    xmlChannel.Add(new XElement("Number", frequencyIndex));
                                    xmlChannel.Add(new XElement("RXFrequency", myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyRXFrequency));
                                    xmlChannel.Add(new XElement("TXFrequency", myReceiverRadioConfiguration.MyFrequenciesTable[frequencyIndex].MyTXFrequency));
                                    xmlFrequencies.Add(xmlChannel);
                                }
                            }
                            xmlConfig.Add(xmlFrequencies);
                        }
                        else
                        {
                            xmlConfig.Add(new XElement("ErrorCode", string.Format("{0}", (int)radioErrorCode)));
                            xmlConfig.Add(new XElement("ErrorString", RentaDexDefinitions.TIMErrorString[radioErrorCode]));
                        }
                        system.Add(xmlConfig);
                    }
                    xml.Add(system);
                }
            }
            catch (Exception ex)
            {
                // The catch adds its own ErrorCode from errorCode, so the fallback reports the
                // original failure code with the exception text in ErrorString, and it also sets
                // myError.
                myMessage = string.Format("Fail to build XML: {0}", ex.Message);
                myError = true;
                xml.Add(new XElement("ErrorCode", string.Format("{0}", (int)errorCode)));
                xml.Add(new XElement("ErrorString", myMessage));
                xml.Add(new XElement("ProductName", Receiver.GetProductName(Communication.MyDetectingSettings.ModelName)));
                xml.Add(new XElement("SerialNumber", Communication.MyDetectingSettings.SerialNumber));
                xml.Add(new XElement("ProductNumber", Communication.MyDetectingSettings.PartNumber));
                xml.Add(new XElement("PowerSource", powerType.ToString()));
            }
            return xml;
        }

        /// <summary>
        /// Opens the shared daily log writer if none is open and writes a timestamped version
        /// header. When a writer already exists creation is skipped and only the header is written;
        /// without a path the default folder depends on the platform. Returns false with myMessage
        /// set when the folder or file cannot be created or the header cannot be written.
        /// </summary>
        private bool OpenLogFile(string logFilePath)
        {
            if (Communication.MyLog == null)
            {
                if (logFilePath == null)
                {
                    if (SerialPort.Platform == SerialPort.PlatformTypesEnum.WindowsDesktop)
                    {
                        logFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + MyWorkingFolderPath;
                    }
                    else
                    {
                        logFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + MyWorkingFolderPath;
                    }
                }

                // Create log folder
                if (!Directory.Exists(logFilePath))
                {
                    try
                    {
                        Directory.CreateDirectory(logFilePath);
                    }
                    catch (Exception ex)
                    {
                        myMessage = "Folder creation failed: " + ex.Message;
                        myError = true;
                        return false;
                    }
                }
                // Existence is checked again after the create attempt, so a folder that still is
                // not there fails with a message before StreamWriter is tried.
                if (!Directory.Exists(logFilePath))
                {
                    myMessage = "Fail to create the log folder. If you have a Windows Explorer opened on "
                            + logFilePath + ", please close it and retry.";
                    myError = true;
                    return false;
                }

                string myLogFile = string.Format("{0}{1}.log", MyLogUpgradeFileName, DateTime.Now.ToString("yyyyMMdd"));
                try
                {
                    // An existing log for the day is opened for appending, otherwise a new file is
                    // created, so repeated operations on the same day build up in one file.
                    if (File.Exists(Path.Combine(logFilePath, myLogFile)))
                    {
                        Communication.MyLog = new StreamWriter(Path.Combine(logFilePath, myLogFile), true);
                    }
                    else
                    {
                        Communication.MyLog = new StreamWriter(Path.Combine(logFilePath, myLogFile));
                    }
                }
                catch (Exception ex)
                {
                    myMessage = "Fail to create log file: " + ex.Message;
                    myError = true;
                    return false;
                }
                if (Communication.MyLog == null)
                {
                    myMessage = "Fail to create log file.";
                    myError = true;
                    return false;
                }
            }

            // Write the version header
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string[] versionnumber = assembly.FullName.Split(new string[] { "Version=", "." }, StringSplitOptions.None);
                Communication.MyLog.WriteLine(string.Format("{0} V{1}.{2}.{3}",
                        DateTime.Now.ToString(), versionnumber[1], versionnumber[2], versionnumber[3]));
            }
            catch (Exception ex)
            {
                myMessage = "Fail to Write log file: " + ex.Message;
                myError = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ends every operation that opened its log: resumes the receiver output (which reopens the
        /// port if it is closed), closes the port, and in the finally block closes and nulls the
        /// shared log if one is open. With the log nulled, the next operation opens it again and
        /// CancelOperation sees that nothing is running.
        /// </summary>
        private void CloseAll()
        {
            try
            {
                try
                {
                    // Resume Outputs
                    ResumeOuput();

                    // Close of the serial port
                    if (Communication.MySerialPort.IsOpen) Communication.MySerialPort.Close();
                }
                catch (Exception ex)
                {
                    // Failures while resuming or closing are only logged; the log is still closed
                    // after them.
                    if (Communication.MyLog != null)
                    {
                        Communication.MyLog.WriteLine(ex.Message);
                    }
                }
            }
            finally
            {
                // Close the log
                if (Communication.MyLog != null)
                {
                    Communication.MyLog.WriteLine("Close requested: " + DateTime.Now.ToString());
                    Communication.MyLog.WriteLine("");
                    Communication.MyLog.Close();
                    Communication.MyLog = null;
                }
            }
        }

        /// <summary>
        /// Undoes SuspendOuput: opens the port if needed, resumes output on the detected port, or
        /// on all four named ports when the detected port is '0', then waits two seconds. Errors
        /// are logged and swallowed so CloseAll can still close the port and the log.
        /// </summary>
        private void ResumeOuput()
        {
            try
            {
                if (!Communication.MySerialPort.IsOpen) Communication.MySerialPort.Open();

                // Enable all the com ports
                if (Communication.MyDetectingSettings.PortName == '0')
                {
                    if (Communication.MyLog != null)
                    {
                        Communication.MyLog.WriteLine("Resuming all the output...");
                    }
                    Communication.MyPASHCommands.ResumeOutput(Communication.MySerialPort, myCancel, 'U');
                    Communication.MyPASHCommands.ResumeOutput(Communication.MySerialPort, myCancel, 'B');
                    Communication.MyPASHCommands.ResumeOutput(Communication.MySerialPort, myCancel, 'A');
                    Communication.MyPASHCommands.ResumeOutput(Communication.MySerialPort, myCancel, 'C');
                }
                else
                {
                    if (Communication.MyLog != null)
                    {
                        Communication.MyLog.WriteLine(string.Format("Resuming output on port {0}...", Communication.MyDetectingSettings.PortName));
                    }
                    Communication.MyPASHCommands.ResumeOutput(Communication.MySerialPort, myCancel, Communication.MyDetectingSettings.PortName);
                }
                System.Threading.Thread.Sleep(2000);
            }
            catch (Exception ex)
            {
                if (Communication.MyLog != null)
                {
                    Communication.MyLog.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Stops receiver output before command exchanges: opens the port if needed, suspends the
        /// detected port or all four ports when it is '0', waits three seconds and re-initialises
        /// the command helper. Exceptions are only logged, so a failed suspension does not stop the
        /// calling operation.
        /// </summary>
        private void SuspendOuput()
        {
            try
            {
                if (!Communication.MySerialPort.IsOpen) Communication.MySerialPort.Open();

                // Suspend all the com ports
                if (Communication.MyDetectingSettings.PortName == '0')
                {
                    if (Communication.MyLog != null)
                    {
                        Communication.MyLog.WriteLine("Suspending all the output...");
                    }

                    // Ports U, B, A and C are suspended in that order, and ResumeOuput resumes
                    // them in the same order.
                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, myCancel, 'U');
                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, myCancel, 'B');
                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, myCancel, 'A');
                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, myCancel, 'C');
                }
                else
                {
                    if (Communication.MyLog != null)
                    {
                        Communication.MyLog.WriteLine(string.Format("Suspending output on port {0}...", Communication.MyDetectingSettings.PortName));
                    }

                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, myCancel, Communication.MyDetectingSettings.PortName);
                }
                System.Threading.Thread.Sleep(3000);
                Communication.MyPASHCommands.Initialize();
            }
            catch (Exception ex)
            {
                if (Communication.MyLog != null)
                {
                    Communication.MyLog.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the receiver's radio settings into myReceiverRadioConfiguration: turns the radio
        /// on, parses the parameter reply for firmware, channel spacing, power and band, reads the
        /// channel table, then enters command mode to fetch the country code. Returns a specific
        /// error code with myMessage set at the first failure, and success only after every step,
        /// which alone marks the configuration valid. Needs the port open and the log writer
        /// present, as it writes to the log directly.
        /// </summary>
        private RentaDexDefinitions.TIMErrorCodeEnum ReadReceiverRadioSettings()
        {
            //Initialize the communications
            Communication.MyPASHCommands.Initialize();
            Communication.MyXDLRadioCommands.Initialize();

            // In the receiver radio settings
            Communication.MyLog.WriteLine("Getting Radio settings...");
            myProgress += 5;
            ReportProgress(myProgress);
            try
            {
                string[] fields = new string[0];

                // Turn the radio ON
                if (Communication.MyPASHCommands.ConfigureRadioPowerState(Communication.MySerialPort, myCancel, true) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Turn ON the radio failed.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }

                if (Communication.MyPASHCommands.RequestRadioSettings(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request radio parameter failed.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }
                string answer;
                char[] separatingChars = { ',', '*' };

                // Detecting if a 1W or 2W is connected
                // sometimes it takes up to 30 sec for the radio emd to answer
                int counter = 0;
                // This flag is never changed in this method, so both LeaveCommandMode calls below
                // pass false for it.
                bool isDualRangeRadio = false;
                do
                {
                    // Up to 40 polls, twice the limit used in SetRadioConfig; an empty poll adds 5
                    // to progress and continue jumps to the loop test, so counter counts only
                    // empty polls and reaches 40 only if none produced a reply.
                    if (!Communication.MyPASHCommands.GetAnswer(myCancel, 20))
                    {
                        counter++;
                        myProgress += 5;
                        ReportProgress(myProgress);
                        continue;
                    }

                    answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    fields = answer.Split(separatingChars);

                    if (fields.Length != 9 && fields.Length != 25 && fields.Length != 26 && fields.Length != 28)
                    {
                        myMessage = string.Format("Answer RDP,PAR not enough fields ({0}).", fields.Length);
                        myError = true;
                        return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                    }

                    if (fields[4].Contains("NONE"))
                    {
                        myMessage = "Radio answers NONE";
                        myError = true;
                        return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioReceiverNotDetected;
                    }

                    if (!fields[4].Contains("XDL"))
                    {
                        myMessage = string.Format("Radio module detected but not supported ({0}).", fields[4]);
                        myError = true;
                        return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioReceiverNotSupported;
                    }

                    // OK detected
                    break;


                } while (counter < 40 && !myCancel);

                // Check the cancellation
                if (myCancel)
                {
                    // A cancel returns the cancelled code without setting myMessage or myError.
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCancelled;
                }

                // Check the timeout
                if (counter == 40)
                {
                    myMessage = "Radio detection timeout";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioReceiverNotDetected;
                }

                // Get the firmware version
                myRadioFWVersion = fields[15];

                // Fields of the parameter reply used here: 15 firmware identifier, 13 channel
                // spacing (only 25.0 and 12.5 accepted), 20 power level, 14 band.
                if (fields[13] == "25.0")
                {
                    myReceiverRadioConfiguration.MyChannelBandwidth = CommandsXDLRadio.ChannelBandwidthEnum.B_25_KHz;
                }
                else if (fields[13] == "12.5")
                {
                    myReceiverRadioConfiguration.MyChannelBandwidth = CommandsXDLRadio.ChannelBandwidthEnum.B_12_5_KHz;
                }
                else
                {
                    myMessage = string.Format("Channel Spacing value not supported: {0}.", fields[13]);
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioGetChannelSpacing;
                }

                // Power is matched by substring tests in the order 500, then 1, then 2, so a value
                // containing both 1 and 2 counts as 1 W.
                if (fields[20].Contains("500"))
                {
                    myReceiverRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_0_5;
                }
                else if (fields[20].Contains("1"))
                {
                    myReceiverRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_1;
                }
                else if (fields[20].Contains("2"))
                {
                    myReceiverRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_2;
                }
                else
                {
                    myError = true;
                    myMessage = string.Format("RF Power Level value not supported: {0}.", fields[20]);
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioGetPowerLevel;
                }

                myReceiverRadioConfiguration.MyRFBand = fields[14];


                // Get channels
                Communication.MyLog.WriteLine("Getting radio channel table...");
                myProgress += 5;
                ReportProgress(myProgress);

                answer = "";
                if (Communication.MyPASHCommands.RequestRadioChannelTable(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request Radio Channel Table failed.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }

                answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                fields = answer.Split(new char[] { ',', '*' });

                // The channel table reply needs at least four fields, and any 0 character in field
                // 3 is taken as an absent table. Field 4 is the channel count, and channel i has
                // RX in field 6 + 3i and TX in field 7 + 3i: channel 0 uses fields 6 and 7,
                // channel 1 fields 9 and 10.
                if (fields.Length < 4)
                {
                    myMessage = string.Format("Answer RDP,CHT not enough fields ({0}).", fields.Length);
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }

                if (fields[3].Contains("0"))
                {
                    myMessage = "The channel table doesn’t exist.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioGetChannelTable;
                }

                var currentCulture = Thread.CurrentThread.CurrentCulture;
                // The culture is forced to invariant so a decimal point in the frequencies parses
                // the same under any user culture, and the finally restores it even after a parse
                // error. Each value is scaled by a million and truncated to uint, so 450.125
                // becomes 450125000.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                int index = 0;
                try
                {
                    // Fill the common table
                    index = 0;
                    for (; index < Convert.ToInt32(fields[4]); index++)
                    {
                        myReceiverRadioConfiguration.MyFrequenciesTable[index].MyRXFrequency = (uint)(Convert.ToDouble(fields[6 + (3 * index)]) * 1e6);
                        myReceiverRadioConfiguration.MyFrequenciesTable[index].MyTXFrequency = (uint)(Convert.ToDouble(fields[7 + (3 * index)]) * 1e6);
                    }
                }
                catch (Exception ex)
                {
                    myError = true;
                    myMessage = string.Format("Fail to parse the frequencies: {0} ({1}-{2}).", ex.Message, fields[6 + (3 * index)], fields[7 + (3 * index)]);
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioGetChannelTable;
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                }

                // Get country code
                Communication.MyLog.WriteLine("Getting country code...");
                myProgress += 5;
                ReportProgress(myProgress);

                // Enter command mode
                if (Communication.MyXDLRadioCommands.EnterCommandMode(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request Radio command mode failed.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }
                myProgress++;
                ReportProgress(myProgress);

                // Get Country Code
                CommandsXDLRadio.CountryCodeEnum countryCode = CommandsXDLRadio.CountryCodeEnum.RestOfWorld;
                // The country code starts at RestOfWorld and is overwritten only when the request
                // succeeds; a failure still tries to leave command mode.
                if (Communication.MyXDLRadioCommands.RequestCountryCode(Communication.MySerialPort, myCancel, ref countryCode) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request Radio radio conutry code failed.";
                    myError = true;
                    if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, isDualRangeRadio) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage += "Fail to leave command mode.";
                    }
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioGetCountryCode;
                }
                myReceiverRadioConfiguration.MyCountryCode = countryCode;
                myProgress++;
                ReportProgress(myProgress);


                // Leave command mode
                if (Communication.MyXDLRadioCommands.LeaveCommandMode(Communication.MySerialPort, myCancel, false, isDualRangeRadio) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to leave command mode.";
                    myError = true;
                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
                }
            }
            catch (Exception ex)
            {
                myError = true;
                myMessage = string.Format("Fail to read the radio settings: {0}", ex.Message);
                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorCommunication;
            }
            // MyIsValid is set only here, so any early return leaves the configuration invalid and
            // FillXMLSystemInformation reports the radio error instead of settings.
            myReceiverRadioConfiguration.MyIsValid = true;
            return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess;
        }

        /// <summary>
        /// Parses the license XML into myLicenseFileRadioConfiguration, walking the children of
        /// each /license/receiver/radioconfig node in document order. Each recognised child is
        /// validated as it is met and the first bad value returns its own error code; children with
        /// other names are ignored. Any exception, including a missing file, returns the license
        /// read error with the exception text.
        /// </summary>
        private RentaDexDefinitions.TIMErrorCodeEnum ReadReceiverLicenseFile(string filePath)
        {
            // Get License file boundaries
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops XmlDocument from fetching external DTDs or entities while
                // loading the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);

                XmlNodeList xmlNode = xmlDoc.SelectNodes("/license/receiver/radioconfig");
                string frequencyMin = "";
                string frequencyMax = "";
                foreach (XmlNode node in xmlNode)
                {
                    foreach (XmlNode subNodes in node.ChildNodes)
                    {
                        if (subNodes.Name == "radioclass")
                        {
                            myLicenseFileRadioConfiguration.MyRadioClass = subNodes.InnerText;
                        }
                        // Set the country code
                        else if (subNodes.Name == "countrycode")
                        {
                            // The country code is matched by a quoted value anywhere in the
                            // element's markup, such as an attribute; the quotes keep "1" from
                            // matching inside "11". Value 1 maps to RestOfWorld, and 3, 9 and 11
                            // to the other three codes.
                            if (subNodes.OuterXml.Contains("\"1\""))
                            {
                                myLicenseFileRadioConfiguration.MyCountryCode = CommandsXDLRadio.CountryCodeEnum.RestOfWorld;
                            }
                            else if (subNodes.OuterXml.Contains("\"3\""))
                            {
                                myLicenseFileRadioConfiguration.MyCountryCode = CommandsXDLRadio.CountryCodeEnum.CanAustNZE;
                            }
                            else if (subNodes.OuterXml.Contains("\"9\""))
                            {
                                myLicenseFileRadioConfiguration.MyCountryCode = CommandsXDLRadio.CountryCodeEnum.Europe;
                            }
                            else if (subNodes.OuterXml.Contains("\"11\""))
                            {
                                myLicenseFileRadioConfiguration.MyCountryCode = CommandsXDLRadio.CountryCodeEnum.USA;
                            }
                            else
                            {
                                myError = true;
                                myMessage = string.Format("Country code value not supported: {0}.", subNodes.OuterXml);
                                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileCountryCode;
                            }

                        }
                        // Set the power level
                        else if (subNodes.Name == "rfpowerlevel")
                        {
                            // Power accepts only exact texts: 0.5, 1 or 1.0, and 2 or 2.0; any
                            // other text, 0.50 for example, is rejected.
                            if (subNodes.InnerText == "0.5")
                            {
                                myLicenseFileRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_0_5;
                            }

                            else if (subNodes.InnerText == "1.0" || subNodes.InnerText == "1")
                            {
                                myLicenseFileRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_1;
                            }

                            else if (subNodes.InnerText == "2.0" || subNodes.InnerText == "2")
                            {
                                myLicenseFileRadioConfiguration.MyRFPowerLimit = CommandsXDLRadio.PowerEnum.Watt_2;
                            }

                            else
                            {
                                myError = true;
                                myMessage = string.Format("RF power level value not supported: {0}.", subNodes.InnerText);
                                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFilePowerLevel;
                            }

                        }
                        // Set the channel spacing
                        else if (subNodes.Name == "channelspacing")
                        {
                            if (subNodes.InnerText == "25000")
                            {
                                myLicenseFileRadioConfiguration.MyChannelBandwidth = CommandsXDLRadio.ChannelBandwidthEnum.B_25_KHz;
                            }
                            else if (subNodes.InnerText == "12500")
                            {
                                myLicenseFileRadioConfiguration.MyChannelBandwidth = CommandsXDLRadio.ChannelBandwidthEnum.B_12_5_KHz;
                            }
                            else
                            {
                                myError = true;
                                myMessage = string.Format("Channel Spacing value not supported: {0}.", subNodes.InnerText);
                                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileChannelSpacing;
                            }
                        }
                        // Check the RF Band
                        else if (subNodes.Name == "frequencymin")
                        {
                            // The band limits must equal these exact texts. frequencymin must come
                            // before frequencymax and frequencytable, because the band string
                            // takes its first three characters and the frequency checks use it as
                            // the lower bound; with both limits present the band reads 403-473.
                            if (subNodes.InnerText != "403000000")
                            {
                                myError = true;
                                myMessage = string.Format("Frequency min value not supported: {0}.", subNodes.InnerText);
                                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRFBand;
                            }
                            frequencyMin = subNodes.InnerText;
                        }
                        // Check the RF Band
                        else if (subNodes.Name == "frequencymax")
                        {
                            if (subNodes.InnerText != "473000000")
                            {
                                myError = true;
                                myMessage = string.Format("Frequency max value not supported: {0}.", subNodes.InnerText);
                                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRFBand;
                            }
                            frequencyMax = subNodes.InnerText;
                            myLicenseFileRadioConfiguration.MyRFBand = string.Format("{0}-{1}",
                                frequencyMin.Substring(0, 3), subNodes.InnerText.Substring(0, 3));
                        }
                        // Check the channel table
                        else if (subNodes.Name == "frequencytable")
                        {
                            // channelIndex runs across all transmit and receive groups of the
                            // table: a transmit value sets both TX and RX of its slot, a receive
                            // value only RX. Example: a transmit group of two values followed by a
                            // receive group of one fills slots 0 and 1 with TX equal to RX, and
                            // slot 2 with RX only.
                            int channelIndex = 0;
                            foreach (XmlNode valueNodes in subNodes)
                            {
                                // The table-size check runs once per group, before that group's
                                // values are stored.
                                if (channelIndex == myLicenseFileRadioConfiguration.MyFrequenciesTable.Length)
                                {
                                    myError = true;
                                    myMessage = "Wrong channel index.";
                                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead;
                                }
                                if (valueNodes.Name == "transmit")
                                {
                                    foreach (XmlNode subvalueNodes in valueNodes)
                                    {
                                        if (IsValidFrequency(subvalueNodes.FirstChild.InnerText, frequencyMin, frequencyMax) == false)
                                        {
                                            return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileFrequency;
                                        }
                                        myLicenseFileRadioConfiguration.MyFrequenciesTable[channelIndex].MyTXFrequency = Convert.ToUInt32(subvalueNodes.FirstChild.InnerText);
                                        myLicenseFileRadioConfiguration.MyFrequenciesTable[channelIndex].MyRXFrequency = Convert.ToUInt32(subvalueNodes.FirstChild.InnerText);
                                        channelIndex++;
                                    }
                                }
                                else if (valueNodes.Name == "receive")
                                {
                                    foreach (XmlNode subvalueNodes in valueNodes)
                                    {
                                        if (IsValidFrequency(subvalueNodes.FirstChild.InnerText, frequencyMin, frequencyMax) == false)
                                        {
                                            return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileFrequency;
                                        }
                                        myLicenseFileRadioConfiguration.MyFrequenciesTable[channelIndex].MyRXFrequency = Convert.ToUInt32(subvalueNodes.FirstChild.InnerText);
                                        channelIndex++;
                                    }
                                }
                                else
                                {
                                    myError = true;
                                    myMessage = string.Format("Wrong field in frequency table: {0}.", valueNodes.Name);
                                    return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                myError = true;
                myMessage = string.Format("Fail to read {0}: {1}", filePath, ex.Message);
                return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorRadioLicenseFileRead;
            }
            // Marked valid only after the whole document was walked without an error return.
            myLicenseFileRadioConfiguration.MyIsValid = true;
            return RentaDexDefinitions.TIMErrorCodeEnum.TIMErrorSuccess;
        }

        /// <summary>
        /// Accepts a frequency only if it and both bounds parse as unsigned integers and it lies
        /// within the bounds inclusive: with bounds 403000000 and 473000000, 403000000 passes and
        /// 473000001 fails. Failures set myMessage and myError and return false, and an empty bound
        /// fails the parse.
        /// </summary>
        private bool IsValidFrequency(string frequency, string frequencyMin, string frequencyMax)
        {
            try
            {
                uint currentFrequency = Convert.ToUInt32(frequency);
                uint minFrequency = Convert.ToUInt32(frequencyMin);
                uint maxFrequency = Convert.ToUInt32(frequencyMax);
                if (currentFrequency >= minFrequency && currentFrequency <= maxFrequency)
                {
                    return true;
                }
                myError = true;
                myMessage = string.Format("Frequency {0} is outside the bounds ({1}/{2}).", frequency, frequencyMin, frequencyMax);
            }
            catch (Exception ex)
            {
                myError = true;
                myMessage = string.Format("Fail to parse the frequency {0} ({1}/{2}): {3}", frequency, frequencyMin, frequencyMax, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Installs one option: resets alarms (accepting a stock-product reply), sends the unlock
        /// code, handles a delayed answer, then reads the alarms and treats any alarm as a
        /// rejection. Returns false with myMessage set at the first failure; progress rises by 2 at
        /// each stage.
        /// </summary>
        private bool SendOption(string label, string unlockCode)
        {
            try
            {
                Communication.MyLog.WriteLine(string.Format("Send option {0} ({1}).", unlockCode, label));
                myProgress += 2;
                ReportProgress(myProgress);

                // Reset the alarms
                if (Communication.MyPASHCommands.RequestAlarmsReset(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    string answer = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    if (answer.Contains("This is a STOCK product"))
                    {
                        Communication.MyLog.WriteLine("This is a STOCK product");
                    }
                    else
                    {
                        myError = true;
                        myMessage = "Request Alarms reset failed";
                        return false;
                    }
                }

                // Check intermediate operations
                myProgress += 2;
                ReportProgress(myProgress);
                // Send the option
                Commands.CommandResultsEnum result = Communication.MyPASHCommands.SendOption(Communication.MySerialPort, myCancel, label, unlockCode);

                // The answer can be given after some seconds
                if (result == Commands.CommandResultsEnum.GeoFence)
                {
                    // A GeoFence result is treated as a pending answer: the code waits a full
                    // minute, resets alarms again, and counts the option as sent unless that reset
                    // fails.
                    result = Commands.CommandResultsEnum.OK;
                    Communication.MyLog.WriteLine("You are in a restricted area! Please wait the end of the process (at least 1mn)...");
                    System.Threading.Thread.Sleep(60000);
                    if (Communication.MyPASHCommands.RequestAlarmsReset(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                    {
                        result = Commands.CommandResultsEnum.BadAnswer;
                    }

                    myProgress += 2;
                    ReportProgress(myProgress);
                }

                if (result != Commands.CommandResultsEnum.OK)
                {
                    myError = true;
                    myMessage = string.Format("Send option {0} failed {1}.", unlockCode, label);
                    return false;
                }

                myProgress += 2;
                ReportProgress(myProgress);
                // Check the alarms
                if (Communication.MyPASHCommands.RequestAlarms(Communication.MySerialPort, myCancel, 0) != Commands.CommandResultsEnum.OK)
                {
                    myError = true;
                    myMessage = "Request Alarms failed";
                    return false;
                }
                string answer1A = System.Text.Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                // Without the no-alarm marker, each alarm line is logged and summarised as field 7
                // followed by fields 2 and 3 in brackets, and the option counts as rejected.
                if (answer1A.Contains("$PASHR,ALR,NONE") == false)
                {
                    string[] separatingStrings = { "\r\n" };
                    string[] lines = answer1A.Split(separatingStrings, System.StringSplitOptions.None);
                    string errors = "";
                    foreach (string line in lines)
                    {
                        if (line.Contains("$PASHR,ALR"))
                        {
                            Communication.MyLog.WriteLine(line);
                            string[] separatingChars1A = { ",", "*" };
                            string[] fields = line.Split(separatingChars1A, System.StringSplitOptions.None);
                            errors += string.Format("{0} ({1},{2}) ", fields[7], fields[2], fields[3]);
                        }
                    }
                    myError = true;
                    myMessage = "Receiver rejects the option: " + errors;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                myError = true;
                myMessage = string.Format("Send option {0} failed: {1} ({2})", unlockCode, label, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the receiver to switch its named port to a new rate, opening the host port first if
        /// needed. Only 115200 and 921600 are accepted, each paired with the code value the command
        /// takes, and any other rate fails without sending. True means the command was sent without
        /// an exception; whether the receiver switched is tested separately by
        /// CheckingSerialCommunication.
        /// </summary>
        private bool ChangeBaudRate(char portName, int baudRate, bool noWait = false)
        {
            try
            {
                if (!Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Open();
                    Thread.Sleep(200);
                }

                int b = 0;
                // Going on at target speed
                switch (baudRate)
                {
                    case 115200:
                        b = 9;
                        break;
                    case 921600:
                        b = 12;
                        break;
                    default:
                        myMessage = string.Format("Baud rate not supported: {0}", baudRate);
                        myError = true;
                        return false;
                }

                Communication.MyPASHCommands.ConfigurePortBaudRate(Communication.MySerialPort, myCancel, portName, baudRate, b, noWait);

            }
            catch (Exception ex)
            {
                myMessage = "Change baud rate failed: " + ex.Message;
                myError = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests that the receiver answers an identification request at the host's current rate,
        /// opening the port if needed. On failure it fills message and closes the port in the
        /// finally, so the next attempt starts from a closed port. Returns true only when the
        /// receiver answered.
        /// </summary>
        private bool CheckingSerialCommunication(ref string message)
        {
            bool result = true;
            try
            {
                try
                {
                    if (!Communication.MySerialPort.IsOpen)
                    {
                        Communication.MySerialPort.Open();
                        System.Threading.Thread.Sleep(200);
                    }

                    if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                    {
                        message = string.Format("Fail to communicate with the receiver on port {0} ({1}Bds).", Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate);
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    message = string.Format("Fail to communicate with the receiver {0} ({1}Bds).", Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate) + ex.Message;
                    result = false;
                }
            }
            finally
            {
                if (!result)
                {
                    if (Communication.MySerialPort.IsOpen == true) Communication.MySerialPort.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Raises the result event when a handler is attached; with none attached the result is
        /// dropped.
        /// </summary>
        private void ReportResult(string resultXML)
        {

            if (OnReportResult != null)
            {
                this.OnReportResult(resultXML);
            }

        }
        private void ReportStatus(string statusXML)
        {

            if (OnReportStatus != null)
            {
                this.OnReportStatus(statusXML);
            }
        }

        private void ReportProgress(int value)
        {
            // Values outside 0 to 100 are not forwarded, so the fixed increments can overshoot 100
            // without the host seeing it.
            if (OnReportProgress != null && (value >= 0 && value <= 100))
            {
                this.OnReportProgress(value);
            }
        }

        /// <summary>
        /// Ignores the reset's own progress value and adds 1 per callback to this operation's
        /// running progress.
        /// </summary>
        void OnOptionResetProgress(int progress)
        {
            myProgress += 1;
            ReportProgress(myProgress);
        }

        public static System.Timers.Timer timer_reset = null;
    }
}

/*
 * Runs a firmware upgrade of a receiver over a serial or USB link, using a tar file on the PC,
 * ASCII commands sent through the shared Communication port and a block file-transfer protocol.
 * Failures are reported by setting the shared myMessage/myError pair and returning false, and
 * progress goes out through myProgress and the OnReportProgress event. PrepareMemory deletes old
 * tar files and checks free space. UploadTarFileToSP closes the shared port, copies the file over
 * its own SerialConnection, then reopens the port and checks the remote size. StartUpgrade asks
 * the receiver to install the file and closes the port once it announces a reboot, and
 * WaitAndRequestRID waits out the reboot with a progress timer before reopening the port and
 * reading the RID answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FileTransfer;
using System.IO;
using System.Diagnostics;
using System.Timers;
using System.Runtime.InteropServices;
using System.Globalization;
using SerialPortCrossPlatform;

namespace CommonLoader
{
    /// <summary>
    /// Holds the state of one upgrade run: the local tar file location given to the constructor,
    /// error and message fields that failing steps overwrite, a cancel flag polled by the long
    /// loops, and a progress value that both the file transfer and the reboot timer push forward.
    /// </summary>
    public class UpgradeProductPASH
    {
        /// <summary>
        /// Polled by the transfer loops and by the USB and RID wait loops. It is also passed by
        /// value to each command call, so a command that is already running only sees the value it
        /// had when it started.
        /// </summary>
        public bool MyCancel
        {
            get { return myCancel; }
            set { myCancel = value; }
        }

        /// <summary>
        /// Holds the text of the latest failure. Most failing steps overwrite it, but the
        /// closing-port failure in WaitAndRequestRID appends to it instead.
        /// </summary>
        public string MyMessage
        {
            get { return myMessage; }
            set { myMessage = value; }
        }

        /// <summary>
        /// Set to true by any failing step. Only WaitAndRequestRID clears it, so once a failure has
        /// been recorded it stays set for the other methods.
        /// </summary>
        public bool MyError
        {
            get { return myError; }
            set { myError = value; }
        }

        /// <summary>
        /// Percentage shown to the caller. The upload moves it across a 50-point window, each
        /// reboot-timer tick adds 1, and an upgrade alarm forces it to 100.
        /// </summary>
        public int MyProgress
        {
            get { return myProgress; }
            set { myProgress = value; }
        }

        /// <summary>
        /// Raised with the new progress value only while that value is below 100, both from the
        /// transfer progress handler and from the timer handler.
        /// </summary>
        public event OnReportProgressCallback OnReportProgress;

        //PC to SP
        private bool myCancel = false;
        private string myMessage = "";
        private bool myError = false;
        /// <summary>
        /// Chooses how remoteFileCopyOperation_Completed treats a finished copy. When true
        /// (upload), a failure is turned into an error message and a success moves progress to
        /// myProgressEnd. When false (log download), only the completion flag is set.
        /// </summary>
        private bool myIsUploadTransfer = true;
        /// <summary>
        /// Created anew for each WaitAndRequestRID call. Its Elapsed handler counts ticks and sets
        /// myTimerUpgradeEnd once the counted seconds exceed myTimerUpgradeDuration.
        /// </summary>
        private System.Timers.Timer timer_upgrade = null;
        /// <summary>
        /// Ends the USB port-state wait loops and the RID retry loop in WaitAndRequestRID. It is
        /// set either by the timer handler when time runs out or by a successful RID request.
        /// </summary>
        private bool myTimerUpgradeEnd = false;
        private int myCounterTimerUpgradeCounter = 0;
        /// <summary>
        /// Tick length in seconds. It must match the Timer interval in milliseconds divided by
        /// 1000, because elapsed time is computed as the tick count times this value.
        /// </summary>
        private int myTimerUpgradeInterval = 0;
        /// <summary>
        /// Limit in seconds on the counted ticks. For example, with 4 and 180 the 46th tick gives
        /// 184 &gt; 180 and ends the wait, about 184 s after the timer starts.
        /// </summary>
        private int myTimerUpgradeDuration = 0;

        private int myProgress = 1;
        /// <summary>
        /// Bounds of the progress window used during the tar upload. The progress handler maps the
        /// transfer percentage linearly into [start, end].
        /// </summary>
        private int myProgressStart = 0;
        private int myProgressEnd = 0;

        private Device mySp4Device = null;
        private AsyncConnection myReceiverConnection = null;
        private RemoteFileOperation myRemoteFileCopyOperation = null;
        /// <summary>
        /// Set only by the Completed handler. The busy-wait loops in UploadTarFileToSP and
        /// GetUploadLog spin on it until the transfer finishes, fails or is cancelled.
        /// </summary>
        private bool myRemoteCopyFileComplete = false;

        private string myTarFileNameToTransfer = "";
        private string myTarPathNameToTransfer = "";

        private string myUploadLogToTransfer = "uploading";

        /// <summary>
        /// Only stores the folder and file name of the local tar file. Nothing is checked or opened
        /// until UploadTarFileToSP or PrepareMemory runs.
        /// </summary>
        public UpgradeProductPASH(string firmwarePath, string firmwareFile)
        {
            myTarPathNameToTransfer = firmwarePath;
            myTarFileNameToTransfer = firmwareFile;
        }

        /// <summary>
        /// Sends the PWR request and parses the comma-separated answer. Field 2 selects the power
        /// source: "2" reads the external value from field 7, while "1" or "0" sums battery field 5
        /// (plus field 6 for SP80 models) and caps the total at 100. For example, "60" and "55" on
        /// an SP80 give 115, which is clamped to 100. Any other field-2 value leaves both ref
        /// outputs untouched. An answer with too few fields throws IndexOutOfRangeException, which
        /// the catch turns into an error.
        /// </summary>
        public bool GetPowerSupply(ref bool isExternalDC, ref double capacity)
        {
            if (Communication.MySerialPort.IsOpen)
            {
                // The thread's culture is saved here so the finally block can restore it whether
                // parsing succeeds or throws.
                CultureInfo currentThreadCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                try
                {
                    // Parse the answer with the invariant culture so that the
                    // numeric conversions below do not fail.
                    if (Communication.MyPASHCommands.RequestPowerParameters(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                    {
                        myMessage = "PWR request failed.";
                        myError = true;
                    }
                    else
                    {
                        // MyAnswer holds the raw bytes of the last answer read by the command
                        // object. It is decoded as UTF-8 before being split.
                        string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                        string[] strElt = strAnswer.Split(',');

                        if (strElt[2] == "2")
                        {
                            isExternalDC = true;
                            capacity = Convert.ToDouble(strElt[7]);
                        }
                        else if (strElt[2] == "1" || strElt[2] == "0")
                        {
                            isExternalDC = false;

                            capacity = 0;
                            if (strElt[5] != "")
                            {
                                capacity = capacity + Convert.ToDouble(strElt[5]);
                            }

                            if (Receiver.IsReceiverTypeSP80(Communication.MyDetectingSettings.ModelName))
                            {
                                // SP80. add battery 2.
                                if (strElt[6] != "")
                                {
                                    capacity = capacity + Convert.ToDouble(strElt[6]);
                                }
                            }

                            if (capacity > 100)
                            {
                                capacity = 100;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    myMessage = e.Message;
                    myError = true;
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentThreadCulture;
                }
            }
            else
            {
                myMessage = "COM Closed.";
                myError = true;
            }

            // Reports the myError field rather than a local result. An error left set by an
            // earlier step therefore also makes this call return false.
            if (myError)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Copies the local tar file to internal memory "0\" of the receiver, then lists the files
        /// on that memory to confirm the copy has the same byte count as the local file. The shared
        /// serial port is closed during the transfer and reopened afterwards for the listing.
        /// </summary>
        public bool UploadTarFileToSP(string currentFirmwareVersion, string destinationTarFileName = "")
        {
            // Builds the remote path. For example, "fw.tar" becomes "0\fw.tar". A non-empty
            // destination name only renames the remote copy; the local source is always
            // myTarFileNameToTransfer.
            string DestinationTarFileName = String.Format("0\\{0}", myTarFileNameToTransfer);
            if (destinationTarFileName != "")
            {
                DestinationTarFileName = String.Format("0\\{0}", destinationTarFileName);
            }
            else
            {
                // The parameter is given the local name when empty, so the listing check below
                // always compares against the bare remote file name.
                destinationTarFileName = myTarFileNameToTransfer;
            }

            long tarFileLength = 0;

            myIsUploadTransfer = true;
            if(!File.Exists(Path.Combine(myTarPathNameToTransfer, myTarFileNameToTransfer)))
            {
                myError = true;
                myMessage = string.Format("Upgrade file is not present: {0}.", Path.Combine(myTarPathNameToTransfer, myTarFileNameToTransfer));
                return false;
            }

            myProgressStart = myProgress;
            // Gives the upload a 50-point share of progress. Starting from 1, for example, the
            // transfer moves progress from 1 to 51.
            myProgressEnd = myProgressStart + 50;
            // The shared port is closed because SerialConnection opens the same port name and baud
            // rate itself, and both cannot hold the device at once.
            if (Communication.MySerialPort.IsOpen)
            {
                Communication.MySerialPort.Close();
            }
            try
            {
                myReceiverConnection = new SerialConnection(Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate);
                FileInfo sourceFile = new FileInfo(Path.Combine(myTarPathNameToTransfer, myTarFileNameToTransfer));
                tarFileLength = sourceFile.Length;
                mySp4Device = new Sp4Device(myReceiverConnection);
                mySp4Device.Connect();
                // The remote descriptor carries the local file length, which is the size the
                // receiver listing must later report.
                RemoteFileInfo RemoteTarFile = new RemoteFileInfo(mySp4Device, RemoteFileTypeEnum.File, DestinationTarFileName, tarFileLength, new DateTime());
                myRemoteFileCopyOperation = new RemoteFileCopy(sourceFile, RemoteTarFile);
                // Both handlers are attached before Start so that no completion or progress event
                // from the transfer is missed.
                myRemoteFileCopyOperation.Completed += new EventHandler<RemoteFileOperationCompletedEventArgs>(remoteFileCopyOperation_Completed);
                myRemoteFileCopyOperation.ProgressChanged += new EventHandler<RemoteFileOperationProgressEventArgs>(remoteFileCopyOperation_ProgressChanged);

                // TDC650 and SP30 get a 2048-byte block length. Other models keep whatever block
                // length RemoteFileCopy chooses by default.
                if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC650 | Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP30)
                {
                    myRemoteFileCopyOperation.DesiredBlockLength = 2048;
                }        

                myRemoteFileCopyOperation.Start();
                // Busy-waits until the Completed handler sets the flag. On cancel, the operation
                // is cancelled and its connection closed, and the loop keeps spinning until the
                // handler reports completion.
                do
                {
                    if (myCancel)
                    {
                        // Cancel the transfer from the application.
                        myRemoteFileCopyOperation.Cancel();
                        myReceiverConnection.Close();
                        System.Threading.Thread.Sleep(500);
                    }
                } while (myRemoteCopyFileComplete == false);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception exeption)
            {
                myError = true;
                myMessage = exeption.Message;
            }
            finally
            {
                // The device is disconnected in every case, including after an exception, so the
                // serial port is released before the shared port is reopened below.
                if (mySp4Device != null)
                {
                    mySp4Device.Disconnect();
                }
            }

            if (myError || myCancel)
            {
                return false;
            }

            // The shared port is reopened for the ASCII file listing, with a short pause after
            // opening before the first command.
            if (!Communication.MySerialPort.IsOpen)
            {
                Communication.MySerialPort.Open();
                System.Threading.Thread.Sleep(200);
            }

            // Check files list.
            if (Communication.MyPASHCommands.RequestFilesList(Communication.MySerialPort, myCancel, 0) != Commands.CommandResultsEnum.OK)
            {
                myMessage = "Request FIL,LST failed.";
                myError = true;
            }
            else
            {
                string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);

                // The listing is parsed line by line. A 5-field line with "0" in field 3 stops the
                // scan as "no file". A 9-field line whose field 5 equals the remote name supplies
                // the size from field 6.
                string[] lines = strAnswer.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                Boolean noFile = true;
                string uploadedFileLength = "";

                foreach (string line in lines)
                {
                    string[] strElt = line.Split(',');
                    // Every line clears the flag, so noFile can only end as true through the
                    // 5-field break below.
                    noFile = false;

                    if (strElt.Length == 5)
                    {
                        if(strElt[3] == "0")
                        {
                            noFile = true;
                            break;
                        }
                    }

                    if (strElt.Length == 9)
                    {
                        if (strElt[5] == destinationTarFileName)
                        {
                            uploadedFileLength = strElt[6];
                            break;
                        }
                    }
                }

                if (noFile)
                {
                    myMessage = "Copy failed. No upgrade file in the receiver.";
                    myError = true;
                }
                else if (uploadedFileLength == string.Empty)
                {
                    myMessage = "Copy failed. Fail to get the upgrade file size in the receiver.";
                    myError = true;
                }
                else if (uploadedFileLength != tarFileLength.ToString())
                {
                    myMessage = string.Format("Copy failed. Wrong upgrade file size in the receiver ({0} bytes instead of {1}).", uploadedFileLength, tarFileLength.ToString());
                    myError = true;
                }
            }

            if (myError || myCancel)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Sets the receiver's upgrade mode, asks it to install the named tar file from internal
        /// memory, then reads answers until a REBOOT message arrives. Three reads that time out or
        /// bring an unrelated answer end with a time-out error. A FAIL answer, or cancel, stops at
        /// once. On success the shared port is closed because the receiver is rebooting.
        /// </summary>
        public bool StartUpgrade(string destinationTarFileName = "")
        {
            // An empty name falls back to the local tar file name, which matches the default
            // remote name used by UploadTarFileToSP.
            if (destinationTarFileName == "")
            {
                destinationTarFileName = myTarFileNameToTransfer;
            }
            // Configure upgrade mode as Internal.
            try
            {
                if (!Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Open();
                    System.Threading.Thread.Sleep(200);
                }
            }
            catch (Exception exeption)
            {
                myMessage = "Fail to open COM: " + exeption.Message;
                myError = true;
                return false;
            }

            try
            {
                if (Communication.MyPASHCommands.ConfigureUpgrade(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to configure upgrade mode as Internal.";
                    myError = true;
                    return false;
                }
                // Fixed 2-second pause between configuring the upgrade mode and sending the
                // upgrade request.
                System.Threading.Thread.Sleep(2000);

                if (Communication.MyPASHCommands.RequestUpgrade(Communication.MySerialPort, myCancel, destinationTarFileName) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Request upgrade failed";
                    myError = true;
                    return false;
                }
                else
                {
                        // Counts both read time-outs and unrecognised answers, so a receiver
                        // sending other messages also uses up the three attempts.
                        int nbReadTimeout = 0;

                        // Wait for the 'REBOOT' message.
                        do
                        {
                            bool valGetAnswer = Communication.MyPASHCommands.GetAnswer(myCancel, 20, false);
                            if (!valGetAnswer)
                            {
                                nbReadTimeout = nbReadTimeout + 1;
                            }
                            else
                            {
                                string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                                // The REBOOT answer naming the exact file is tested first. The
                                // generic REBOOT test comes after FAIL, so a FAIL answer is not
                                // mistaken for a reboot.
                                if (strAnswer.Contains(string.Format("$PASHR,UPL,REBOOT,{0}", destinationTarFileName)))
                                {
                                    break;
                                }
                                else if (strAnswer.Contains("$PASHR,UPL,FAIL"))
                                {
                                    MyMessage = "Fail to launch upgrade. File not found on internal memory";
                                    myError = true;
                                    return false;
                                }
                                else if (strAnswer.Contains("$PASHR,UPL,REBOOT"))
                                {
                                    // Reboot message without the file name (legacy version).
                                    break;
                                }
                                else
                                {
                                    nbReadTimeout = nbReadTimeout + 1;
                                }
                            }
                        } while (nbReadTimeout < 3 && !myCancel);
                        
                        // On cancel the method returns false without setting myError or a message,
                        // so the caller must check MyCancel to tell this apart from a failure.
                        if(myCancel)
                        {
                            return false;
                        }
                        else if (nbReadTimeout >= 3)
                        {
                            myError = true;
                            MyMessage = "No answer to launch upgrade (time out).";
                            return false;
                        }

                    Debug.WriteLine("COM CLOSE");
                    // Closing here leaves WaitAndRequestRID to reopen the port once the receiver
                    // has rebooted.
                    Communication.MySerialPort.Close();
                }
            }
            catch (Exception exception)
            {
                myMessage = "Request upgrade failed: " + exception.Message;
                myError = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Waits for the rebooting receiver and then reads its RID answer into RIDElements. An
        /// initial wait is chosen by radio type or model and port type, while a timer advances
        /// progress. Then the port is reopened and RID retried until success or until the timer
        /// runs out. TDC650 and SP30 get one more try at 921600 baud. A final loop confirms a RID
        /// answer with at least 9 fields, with up to 10 attempts. A model not listed returns false
        /// without a message.
        /// </summary>
        public bool WaitAndRequestRID(ref string[] RIDElements)
        {
            // The end flag and tick counter are reset, since both are shared with the timer
            // handler and may still hold values from an earlier run.
            myTimerUpgradeEnd = false;
            myCounterTimerUpgradeCounter = 0;
            Debug.WriteLine("WaitAndRequestRID");
            // XDL radio settings take precedence over the model. They use 4-second ticks and a
            // 180-second limit, the same as the SP60 group.
            if (Communication.MyDetectingSettings.RadioType == Receiver.RadioTypesEnum.XDL)
            {
                myTimerUpgradeInterval = 4;
                myTimerUpgradeDuration = 180;
                timer_upgrade = new System.Timers.Timer(4000) { Enabled = true };
                timer_upgrade.Elapsed += timer_upgrade_Elapsed;
                timer_upgrade.Start();
                if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.Serial)
                {
                    // Serial links cannot detect the reboot, so they wait a fixed 180 s. The timer
                    // keeps adding progress during the sleep.
                    System.Threading.Thread.Sleep(180000);
                }
                else if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.USB)
                {
                    // USB waits 30 s, then follows the port list: it waits for the port to be
                    // listed, then for it to vanish when the receiver drops off during reboot,
                    // then for it to return. Each step also stops on cancel or when the timer
                    // ends.
                    System.Threading.Thread.Sleep(30000);
                    do
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                    Debug.WriteLine("Port is available.");
                    //
                    // Wait for the port to BE unavailable
                    // because the port is closed 
                    // after the receiver reboots.
                    //
                    do
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                    while (IsUSBPortAvailable() && !myCancel && !myTimerUpgradeEnd);
                    Debug.WriteLine("Port NOT available.");
                    //
                    // Wait for the port to BE available.
                    // Means the receiver has rebooted.
                    //
                    do
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                    Debug.WriteLine("Port is available.");
                }
                else
                {
                    // Other port types use a fixed 50-second wait without watching the port list.
                    System.Threading.Thread.Sleep(50000);
                }
            }
            else
            {

                switch (Communication.MyDetectingSettings.ModelName)
                {
                    case Receiver.ProductTypesEnum.MBOne:
                    case Receiver.ProductTypesEnum.MBTwo:
                    case Receiver.ProductTypesEnum.SP20:
                    case Receiver.ProductTypesEnum.SP30:
                    case Receiver.ProductTypesEnum.TDC150:
                    case Receiver.ProductTypesEnum.TDC650:
                        // Three-second ticks against a 270-second limit. The 91st tick (273 > 270)
                        // ends the wait, adding at most 90 points of progress shown to the caller.
                        myTimerUpgradeInterval = 3;
                        myTimerUpgradeDuration = 270;
                        timer_upgrade = new System.Timers.Timer(3000) { Enabled = true };
                        timer_upgrade.Elapsed += timer_upgrade_Elapsed;
                        timer_upgrade.Start();
                        // Within this group only MBTwo on USB follows the port list. Every other
                        // model and port type sleeps 100 s.
                        if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.MBTwo)
                        {
                            if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.Serial)
                            {
                                System.Threading.Thread.Sleep(100000);
                            }
                            else if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.USB)
                            {
                                System.Threading.Thread.Sleep(30000);
                                do
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                                while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                                Debug.WriteLine("Port is available.");
                                //
                                // Wait for the port to BE unavailable
                                // because the port is closed 
                                // after the receiver reboots.
                                //
                                do
                                {
                                    System.Threading.Thread.Sleep(200);
                                }
                                while (IsUSBPortAvailable() && !myCancel && !myTimerUpgradeEnd);
                                Debug.WriteLine("Port NOT available.");
                                //
                                // Wait for the port to BE available.
                                // Means the receiver has rebooted.
                                //
                                do
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                                while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                                Debug.WriteLine("Port is available.");
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(100000);
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100000);
                        }
                        break;
                    case Receiver.ProductTypesEnum.SP60:
                    case Receiver.ProductTypesEnum.SMAXGEO:
                    case Receiver.ProductTypesEnum.R4s:
                    case Receiver.ProductTypesEnum.SPS785:
                    case Receiver.ProductTypesEnum.SP85:
                    case Receiver.ProductTypesEnum.R4sLE:
                        // Four-second ticks against a 180-second limit, the same settings as the
                        // XDL case above.
                        myTimerUpgradeInterval = 4;
                        myTimerUpgradeDuration = 180;
                        timer_upgrade = new System.Timers.Timer(4000) { Enabled = true };
                        timer_upgrade.Elapsed += timer_upgrade_Elapsed;
                        timer_upgrade.Start();
                        if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.Serial)
                        {
                            System.Threading.Thread.Sleep(180000);
                        }
                        else if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.USB)
                        {
                            System.Threading.Thread.Sleep(30000);
                            do
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                            while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port is available.");
                            //
                            // Wait for the port to BE unavailable
                            // because the port is closed 
                            // after the receiver reboots.
                            //
                            do
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                            while (IsUSBPortAvailable() && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port NOT available.");
                            //
                            // Wait for the port to BE available.
                            // Means the receiver has rebooted.
                            //
                            do
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                            while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port is available.");
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(50000);
                        }
                        break;
                    case Receiver.ProductTypesEnum.SP80:
                        // SP80 always sleeps a fixed 510 s whatever the port type. Twelve-second
                        // ticks against 780 s end on the 66th tick (792 > 780).
                        myTimerUpgradeInterval = 12;
                        myTimerUpgradeDuration = 780;
                        timer_upgrade = new System.Timers.Timer(12000) { Enabled = true };
                        timer_upgrade.Elapsed += timer_upgrade_Elapsed;
                        timer_upgrade.Start();
                        System.Threading.Thread.Sleep(510000);
                        break;
                    case Receiver.ProductTypesEnum.BP4:
                    case Receiver.ProductTypesEnum.MPS865:
                    case Receiver.ProductTypesEnum.FAZA2:
                        // Six-second ticks against a 360-second limit. The 61st tick (366 > 360)
                        // ends the wait.
                        myTimerUpgradeInterval = 6;
                        myTimerUpgradeDuration = 360;
                        timer_upgrade = new System.Timers.Timer(6000) { Enabled = true };
                        timer_upgrade.Elapsed += timer_upgrade_Elapsed;
                        timer_upgrade.Start();
                        // BP4 is too fast for USB detection all the time.
                        if (Communication.MySerialPortType != SerialPort.SerialPortTypesEnum.USB)
                        {
                            // Any non-USB port waits a fixed 240 s. USB waits 40 s before watching
                            // the port list.
                            System.Threading.Thread.Sleep(240000);
                        }
                        else if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.USB)
                        {
                            System.Threading.Thread.Sleep(40000);
                            do
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                            while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port is available.");
                            //
                            // Wait for the port to BE unavailable
                            // because the port is closed 
                            // after the receiver reboots.
                            //
                            do
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                            while (IsUSBPortAvailable() && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port NOT available.");
                            //
                            // Wait for the port to BE available.
                            // Means the receiver has rebooted.
                            //
                            do
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                            while (IsUSBPortAvailable() == false && !myCancel && !myTimerUpgradeEnd);
                            Debug.WriteLine("Port is available.");
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(60000);
                        }
                        break;
                    // Models without an entry get no timer and no wait, and the method returns
                    // false with myError and myMessage untouched.
                    default:
                        return false;
                }
            }

            // Try to find the port until the upgrade timer ends.
            do
            {
                // Cleared each pass so that only the last attempt decides whether the baud-rate
                // retry and the final error check below are triggered.
                myError = false;

                // Case of BlueM. 
                // It takes few seconds after rebooting to opening the port.
                if (Communication.MySerialPortType == SerialPort.SerialPortTypesEnum.Serial || Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP80)
                {
                    System.Threading.Thread.Sleep(15000);
                }
                try
                {
                    // Any open handle is closed first so that Open acts on the port as it now
                    // exists after the reboot.
                    if (Communication.MySerialPort.IsOpen)
                    {
                        Debug.WriteLine("COM CLOSE???");
                        Communication.MySerialPort.Close();
                    }

                    Debug.WriteLine("COM OPEN");
                    Communication.MySerialPort.Open();
                    System.Threading.Thread.Sleep(200);

                    if (Communication.MySerialPort.IsOpen)
                    {
                        Debug.WriteLine("REQUEST RID");
                        if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, myCancel, false) == Commands.CommandResultsEnum.OK)
                        {
                            // Success reuses the timer's end flag to leave the loop, so the timer
                            // and the success path share one exit condition.
                            myTimerUpgradeEnd = true;
                            myError = false;
                            myMessage = "";
                        }
                        else
                        {
                            if (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC650 | Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP30)
                            {
                                // for TDC650, sometimes can't communicate at 115200 which is current setting after boot up.
                                myError = true;
                            }
                            Communication.MySerialPort.Close();
                            System.Threading.Thread.Sleep(1500);
                        }
                    }
                }
                catch (Exception exeption)
                {
                    myError = true;
                    MyMessage = exeption.Message;
                    Debug.WriteLine(exeption.Message);
                    System.Threading.Thread.Sleep(1500);
                }
            } while (myTimerUpgradeEnd == false);
            // The timer is stopped here, so progress stops advancing before the RID verification
            // steps below.
            timer_upgrade.Stop();

            // Only for TDC650 and SP30: if the last attempt failed, the shared port's baud rate is
            // switched to 921600 and one more RID request is made. The port keeps that baud rate
            // afterwards.
            if (myError && (Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.TDC650 | Communication.MyDetectingSettings.ModelName == Receiver.ProductTypesEnum.SP30))
            {
                myError = false;

                // For TDC650, try with 921600 too.
                Communication.MySerialPort.BaudRate = 921600;
                Debug.WriteLine("Try at 921600");
                try
                {
                    if (!Communication.MySerialPort.IsOpen)
                    {
                        Debug.WriteLine("COM OPEN");
                        Communication.MySerialPort.Open();
                    }

                    Debug.WriteLine("REQUEST RID");
                    if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, myCancel, false) == Commands.CommandResultsEnum.OK)
                    {
                        myError = false;
                        myMessage = "";
                    }
                    else
                    {
                        Communication.MySerialPort.Close();
                    }
                }
                catch (Exception exeption)
                {
                    myError = true;
                    MyMessage = exeption.Message;
                    Debug.WriteLine(exeption.Message);
                }
            }

            // Any remaining error closes the port so that it is not left open in an unknown state,
            // and the method returns false. An exception while closing is added to the message.
            if (myError)
            {
                try
                {
                    if (Communication.MySerialPort.IsOpen)
                    {
                        Communication.MySerialPort.Close();
                    }
                }
                catch (Exception exeption)
                {
                    MyMessage += exeption.Message;
                }
                return false;
            }

            // Request to know if the upgrade is correct.
            try
            {
                // It sometime answers nothing even after upgrade. Retry 10 times.
                int nbReadTimeout = 0;
                // Up to 10 attempts, each waiting 12 s, suspending output and waiting another 3 s
                // before requesting RID. A RID-request failure closes the port and counts as an
                // attempt, and the next pass reopens it.
                do
                {
                    if (!Communication.MySerialPort.IsOpen)
                    {
                        Communication.MySerialPort.Open();
                    }
                    Debug.WriteLine("Request RID again");
                    System.Threading.Thread.Sleep(12000);

                    // When the detected port name is '0', output is suspended on 'U', 'B', 'A' and
                    // 'C'. Otherwise only the detected port is suspended. The results of these
                    // calls are not checked.
                    if (Communication.MyDetectingSettings.PortName == '0')
                    {
                        if (Communication.MyLog != null)
                        {
                            Communication.MyLog.WriteLine("Suspending all the output...");
                        }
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

                    if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, myCancel, false) != Commands.CommandResultsEnum.OK)
                    {
                        Debug.WriteLine("No answer");
                        Communication.MySerialPort.Close();
                        nbReadTimeout = nbReadTimeout + 1;
                    }
                    else
                    {
                        // Response example: 
                        //$PASHR,RID,SPP,SP80,A,BP4,R,2.33*2E\r\n
                        //$PASHS,LEI,RN1*1B\r\n 
                        string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);

                        // A reply with no RID marker fails at once rather than being retried,
                        // since the receiver did answer.
                        if (strAnswer.Contains("$PASHR,RID,"))
                        {
                            // Keep the $PASHR,RID,
                            strAnswer = strAnswer.Substring(strAnswer.IndexOf("$PASHR,RID"));
                            RIDElements = strAnswer.Split(',');

                            Debug.WriteLine(string.Format("RID length {0}.", RIDElements.Length));

                            if (RIDElements.Length < 9)
                            {
                                myError = true;
                                MyMessage = string.Format("Receiver answers after upgrade with bad number of RID element ({0}).", RIDElements.Length);
                                return false;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            Debug.WriteLine("No $PASHR,RID,");
                            myError = true;
                            MyMessage = "Receiver answers after upgrade with bad RID.";
                            return false;
                        }
                    }
                }while (nbReadTimeout < 10 && !myCancel);

                // Cancel returns false without setting an error, as in StartUpgrade.
                if (myCancel)
                {
                    return false;
                }
                else if (nbReadTimeout >= 10)
                {
                    myError = true;
                    MyMessage = "Receiver doesn't answer after upgrade (time out).";
                    return false;
                }
            }
            catch (Exception exeption)
            {
                myError = true;
                MyMessage = "Receiver doesn't answer after upgrade:" + exeption.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the receiver's alarm list. A failed request is turned into a message for each
        /// result code. If the list is not "NONE", alarm 104 or 139 marks the upgrade as failed and
        /// forces progress to 100. Any other alarm is ignored and the method returns true.
        /// </summary>
        public bool RequestAlarms()
        {
            try
            {
                Commands.CommandResultsEnum commandResult = Communication.MyPASHCommands.RequestAlarms(Communication.MySerialPort, myCancel, 2);

                if (commandResult != Commands.CommandResultsEnum.OK)
                {
                    if (commandResult == Commands.CommandResultsEnum.BadAnswer)
                    {
                        myError = true;
                        myMessage = "Request Alarms failed (bad answer)";
                    }
                    else if (commandResult == Commands.CommandResultsEnum.NoAnswer)
                    {
                        myError = true;
                        myMessage = "Request Alarms failed (No answer)";
                    }
                    else if (commandResult == Commands.CommandResultsEnum.SendFailed)
                    {
                        myError = true;
                        myMessage = "Request Alarms failed (Send failed)";
                    }
                    else
                    {
                        myError = true;
                        myMessage = "Request Alarms failed";
                    }
                    return false;
                }

                string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);

                if (!strAnswer.Contains("$PASHR,ALR,NONE"))
                {
                    string[] lines = strAnswer.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                    foreach (string line in lines)
                    {
                        // The check goes line by line, and the first line carrying 104 or 139
                        // decides the message. Later lines are not examined.
                        if (line.Contains("$PASHR,ALR,104") || line.Contains("$PASHR,ALR,139"))
                        {
                            myError = true;
                            string commandError = "";
                            if (line.Contains("$PASHR,ALR,104"))
                            {
                                commandError = "Upgrade Failed (104)";
                            }
                            else
                            {
                                commandError = "Upgrade Serial failed (139)";
                            }
                            myMessage = string.Format("Alarm \"{0}\" raised on the unit.", commandError);
                            myProgress = 100;
                            return false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                myError = true;
                MyMessage = "Request Alarms failed:" + exception.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Substring check of the tar file name against the reported version. For example,
        /// "fw_2.33.tar" contains "2.33" and passes, while a receiver reporting "2.34" gets an
        /// error naming both values.
        /// </summary>
        public bool CheckVersion(string currentVersion)
        {
            if (!myTarFileNameToTransfer.Contains(currentVersion))
            {
                myError = true;
                myMessage = string.Format("Upgrade file version is {0}. Receiver version is {1}.", myTarFileNameToTransfer, currentVersion);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the receiver for its VERSIONS list and checks every line that contains the
        /// upper-cased component name. The part after ':' must contain the major.minor of
        /// versionNumber. The method fails if no such line is found, or if any line with a dotted
        /// value does not match; the mismatching lines are listed in the message.
        /// </summary>
        public bool CheckSpecialVersion(string versionName, string versionNumber)
        {
            List<bool> resultVersionName = new List<bool>();
            string description = "";
            try
            {
                if (Communication.MyPASHCommands.RequestVERSIONS(Communication.MySerialPort, myCancel) != Commands.CommandResultsEnum.OK)
                {
                    myMessage = "Fail to request VERSION";
                    myError = true;
                    return false;
                }

                string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                string[] lines = strAnswer.Split(new[] { "\r\n" }, StringSplitOptions.None);

                // Get version part without revision.
                string[] versions = versionNumber.Split(new[] { '.' });
                string mainVersion = versionNumber;
                if (versions.Length > 2)
                {
                    mainVersion = string.Format("{0}.{1}", versions[0], versions[1]);
                }
                foreach (var line in lines)
                {
                    if (line.Contains(versionName.ToUpper()))
                    {
                        string[] component = line.Split(new[] { ':' });
                        // Lines without ':' are skipped, and values without a '.' are not counted
                        // at all, so they neither pass nor fail the check.
                        if (component.Length == 1)
                        {
                            continue;
                        }
                        if (component[1].Contains("."))
                        {
                            if (component[1].Contains(mainVersion))
                            {
                                resultVersionName.Add(true);
                            }
                            else
                            {
                                // Mismatching entries are concatenated without a separator into
                                // the message built below.
                                description += string.Format("{0}:{1}", component[0], component[1]);
                                resultVersionName.Add(false);
                            }
                        }
                    }
                }
            }
            catch (Exception exeption)
            {
                myError = true;
                MyMessage = "Fail to check the version:" + exeption.Message;
                return false;
            }

            // No version found for the requested name.
            if (resultVersionName.Count == 0)
            {
                myError = true;
                MyMessage = "Unable to read the version.";
                return false;
            }
            else
            {
                int matchedCount = 0;
                foreach (var isValid in resultVersionName)
                {
                    if (isValid)
                    {
                        matchedCount++;
                    }
                }
                if (resultVersionName.Count != matchedCount)
                {
                    myError = true;
                    MyMessage = "Incorrectly upgrade: " + description;
                    return false;
                }
            }

            return true;
        }

        // Upload the current uploading.log file of the SP60.
        public void GetUploadLog(string workingFolderPath, string serialNumber)
        {
            string PcUploadLogName = "";
            // Reset before the transfer starts so that the wait loop below cannot exit on a flag
            // left over from an earlier copy.
            myRemoteCopyFileComplete = false;
            // Tells the Completed handler not to treat this transfer as the tar upload, so its
            // status neither sets an error nor moves progress.
            myIsUploadTransfer = false;

            try
            {
                if (Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Close();
                }
                // The connection is held in a local variable, not the field of the same name, and
                // the cancel branch below closes this local connection.
                AsyncConnection myReceiverConnection = new SerialConnection(Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate);
                mySp4Device = new Sp4Device(myReceiverConnection);
                mySp4Device.Connect();

                PcUploadLogName = Path.Combine(workingFolderPath, string.Format("SN{0}_{1}.log", serialNumber, myUploadLogToTransfer));
                FileInfo destinationFile = new FileInfo(PcUploadLogName);
                // Remote length is given as 0 because the size of the log on the receiver is not
                // known before the copy.
                RemoteFileInfo RemoteUploadLog = new RemoteFileInfo(mySp4Device, RemoteFileTypeEnum.File, "0\\" + myUploadLogToTransfer + ".log", 0, new DateTime());
                myRemoteFileCopyOperation = new RemoteFileCopy(RemoteUploadLog, destinationFile);

                myRemoteFileCopyOperation.Completed += new EventHandler<RemoteFileOperationCompletedEventArgs>(remoteFileCopyOperation_Completed);
                myRemoteFileCopyOperation.Start();
                do
                {
                    if (myCancel)
                    {
                        // Cancel the transfer from the application.
                        myRemoteFileCopyOperation.Cancel();
                        myReceiverConnection.Close();
                        System.Threading.Thread.Sleep(500);
                    }
                } while (myRemoteCopyFileComplete == false);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception exeption)
            {
                myError = true;
                // The target PC file name is added to the exception text so the message shows
                // where the log was to be written.
                myMessage = exeption.Message + string.Format(" ({0})", PcUploadLogName);
            }
            finally
            {
                if (mySp4Device != null)
                {
                    mySp4Device.Disconnect();
                }
            }
        }
        
        /// <summary>
        /// Opens the shared port if needed and sends a RID request to check that the receiver
        /// answers at the current port settings. A failure or exception fills the ref message with
        /// port name and baud rate and closes the port. It does not touch myError or myMessage. On
        /// success the port is left open.
        /// </summary>
        public bool CheckingSerialCommunication(ref string message)
        {
            bool success = true;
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
                    success = false;
                }
            }
            catch (Exception exception)
            {
                message = string.Format("Fail to communicate with the receiver {0} ({1}Bds).", Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate) + exception.Message;
                success = false;
            }
            finally
            {
                if (!success)
                {
                    if (Communication.MySerialPort.IsOpen)
                    {
                        Communication.MySerialPort.Close();
                    }
                }
            }

            return success;
        }

        // Change port setting and open it
        public bool ChangeBaudRate(char portName, int baudRate, bool noWait = false)
        {
            try
            {
                if (!Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Open();
                    System.Threading.Thread.Sleep(200);
                }
                int baudRateVariable = 0;
                switch (baudRate)
                {
                    case 115200:
                        baudRateVariable = 9;
                        break;
                    case 921600:
                        baudRateVariable = 12;
                        break;
                    default:
                        myMessage = string.Format("Baud rate not supported: {0}", baudRate);
                        myError = true;
                        return false;
                }

                Communication.MyPASHCommands.ConfigurePortBaudRate(Communication.MySerialPort, myCancel, portName, baudRate, baudRateVariable, noWait);
            }
            catch (Exception exeption)
            {
                myMessage = "Change baud rate failed: " + exeption.Message;
                myError = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes every tar file and the upload log from internal memory, then reads the memory
        /// status to make sure the new tar file fits. The check requires the local file size plus
        /// 85,000,000 bytes. For example, a 100,000,000-byte file needs at least 185,000,000 bytes
        /// free.
        /// </summary>
        public bool PrepareMemory()
        {
            try
            {
                if (!Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Open();
                    System.Threading.Thread.Sleep(200);
                }

                // Delete tar files.
                if (Communication.MyPASHCommands.RequestFileDelete(Communication.MySerialPort, myCancel, 0, "\"*.tar\"") != Commands.CommandResultsEnum.OK)
                {
                    if(!Communication.MyPASHCommands.MyIsBetaBomb)
                    {
                        myMessage = "Request FIL,DEL,*.tar failed.";

                    }
                    else
                    {
                        myMessage = "Request FIL,DEL,*.tar failed. BetaBomb was detected on your receiver and this command is not supported with your current receiver version.\n\nPlease upgrade your unit without this loader.";
                    }
                    myError = true;
                    return false;
                }
                // A failed log delete raises an alarm on the receiver, so it is reset here to keep
                // it from being reported later by RequestAlarms.
                if (Communication.MyPASHCommands.RequestFileDelete(Communication.MySerialPort, myCancel, 0, "uploading.log") != Commands.CommandResultsEnum.OK)
                {
                    // Ignore error, there is no uploading.log in the internal card every time (TDC650/SP60...).
                    // Remove alarm 105 caused by the delete error.
                    Communication.MyPASHCommands.RequestAlarmsReset(Communication.MySerialPort, false);
                }

                // When this request fails, a message is set but myError is not, so the method
                // still returns true with a stale message.
                if (Communication.MyPASHCommands.RequestMemoryStatus(Communication.MySerialPort, myCancel, 0) != Commands.CommandResultsEnum.OK)
                {
                    if (!Communication.MyPASHCommands.MyIsBetaBomb)
                    {
                        myMessage = "Fail to get memory status.";
                    }
                    else
                    {
                        myMessage = "Fail to get memory status. BetaBomb was detected on your receiver and this command is not supported with your current receiver version.\n\nPlease upgrade your unit without this loader.";
                    }
                    // Don't treat this as an error as this command was introduced after Beta Bomb 2.3 (Cronus 2.4, Ensign 3.1, Condor 3.1, Sabre 7.1)
                    // For those loads, they will have enough memory because they were not working with this loader.
                }
                else
                {
                    string strAnswer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    // The answer is split on both ',' and '*', so the checksum becomes its own
                    // field and a valid answer has exactly 7 fields. Field 5 is the free byte
                    // count.
                    string[] strElt = strAnswer.Split(',', '*');

                    if (strElt.Length != 7)
                    {
                        myMessage = string.Format("Get memory status not enough fields ({0}).", strElt.Length);
                        myError = true;
                        return false;
                    }

                    if (Convert.ToDouble(strElt[5]) < (new FileInfo(Path.Combine(myTarPathNameToTransfer, myTarFileNameToTransfer)).Length + 85000000))
                    {
                        myMessage = string.Format("There is not enough space available on the internal memory of your receiver to upgrade it (memory left: {0} bytes).\r\n\r\nPlease, delete one or more files to free memory space, and then try again.", strElt[5]);
                        myError = true;
                        return false;
                    }
                }
            }
            catch (Exception exeption)
            {
                myMessage = "Prepare memory failed: " + exeption.Message;
                myError = true;
                return false;
            }
            return true;
        }

        // Event : Reported by the remoteFileCopyOperation object.
        private void remoteFileCopyOperation_Completed(object sender, RemoteFileOperationCompletedEventArgs e)
        {
            myRemoteCopyFileComplete = true;
            string error = "";

            // Handle the competion status.
            if (myIsUploadTransfer)
            {
                if (e.Status == RemoteFileOperationStatusEnum.Failed)
                {
                    if (myRemoteFileCopyOperation != null)
                    {
                        int err = myRemoteFileCopyOperation.Request.FilWriteError;

                        // The time-out case is tested first, so the write error is shown together
                        // with the time-out value even when it is zero.
                        if (myRemoteFileCopyOperation.Request.TimedOut == true)
                        {
                            error = string.Format(" (Timeout error {0}/{1})", err, myRemoteFileCopyOperation.Request.RequestTimeOut);

                        }
                        else if (err != 0)
                        {
                            error = string.Format(" (error {0})", err);
                        }
                    }
                    myMessage = "Fail to copy tar file" + error + string.Format(" ({0})", myTarFileNameToTransfer);
                    myError = true;
                }
                else
                {
                    myProgress = myProgressEnd;
                }
            }
        }

        /// <summary>
        /// Maps the transfer percentage into the upload window with integer arithmetic. With start
        /// 1, end 51 and 40 %, progress = 1 + 50 * 40 / 100 = 21. Reports of 0 % are ignored, so
        /// progress never drops back to the start of the window.
        /// </summary>
        private void remoteFileCopyOperation_ProgressChanged(object sender, RemoteFileOperationProgressEventArgs e)
        {
            if (e.Percent != 0)
            {
                myProgress = myProgressStart + (myProgressEnd - myProgressStart) * e.Percent / 100;
                if (myProgress < 100)
                {
                    OnReportProgress?.Invoke(myProgress);
                }
            }
        }

        // Event reported by timer_upgrade.
        private void timer_upgrade_Elapsed(object sender, ElapsedEventArgs e)
        {
            myCounterTimerUpgradeCounter++;
            // Progress keeps rising past 100 on long waits, but the event below is only raised
            // while it is still below 100.
            myProgress++;
            if (myProgress < 100)
            {
                OnReportProgress?.Invoke(myProgress);
            }

            if ((myCounterTimerUpgradeCounter * myTimerUpgradeInterval) > myTimerUpgradeDuration)
            {
                myTimerUpgradeEnd = true;
            }
        }

        /// <summary>
        /// Lists the serial ports currently present and reports whether the shared port's name is
        /// among them, using an exact, case-sensitive match. A scan that throws is only logged, and
        /// the list scanned so far, possibly empty, is then searched, which normally reads as "not
        /// available".
        /// </summary>
        private bool IsUSBPortAvailable()
        {
            List<string> ports = new List<string>();
            try
            {
                kernel32.ScanCommPorts(100, ref ports);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(string.Format("ScanCommPorts {0}: Do nothing.", exc.Message));
            }
            foreach (var port in ports)
            {
                if (port == Communication.MySerialPort.PortName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

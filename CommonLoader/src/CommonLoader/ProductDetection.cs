/*
 * Identifies the receiver with a RID request, checks the answer through Sp4Device.CheckResponse
 * and copies its fields into the shared DetectingSettings. It then asks PRT for the receiver port
 * the host uses, suspends output on that port, or on each of U, B, A and C when the port stays
 * unknown, and calls Initialize again after a one-second pause. MyCancel is passed to every
 * request, and any exception ends the run in MyError and MyMessage instead of leaving Detect.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using FileTransfer;

namespace CommonLoader
{
    /// <summary>
    /// Finds the receiver on Communication.MySerialPort at its current baud rate and fills
    /// Communication.MyDetectingSettings. A receiver that does not answer leaves ModelName NONE
    /// without an error; the port is left open with the outputs suspended.
    /// </summary>
    public class ProductDetection
    {
        public bool MyError { get; set; }
        public string MyMessage { get; private set; } = "";
        public bool MyCancel { get; set; }

        public void Detect(StreamWriter log)
        {
            // Results of an earlier run are cleared first, and ModelName is set only at the very
            // end, so every early return leaves it NONE.
            MyError = false;
            MyMessage = "";
            DetectingSettings settings = Communication.MyDetectingSettings;
            settings.ModelName = Receiver.ProductTypesEnum.NONE;
            try
            {
                if (!Communication.MySerialPort.IsOpen)
                {
                    Communication.MySerialPort.Open();
                    Thread.Sleep(200);
                }
                Communication.MyPASHCommands.Initialize();

                // $PASHR,RID,<name>,<firmware>,<part number>,<firmware date>,<expiration date>,<boot>,<serial>
                if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, MyCancel) != Commands.CommandResultsEnum.OK)
                {
                    log.WriteLine(string.Format("No receiver on {0} ({1}Bds).", Communication.MySerialPort.PortName, Communication.MySerialPort.BaudRate));
                    // A silent receiver is an error only when the user cancelled; otherwise
                    // MyError stays false and the message empty.
                    MyError = MyCancel;
                    MyMessage = MyCancel ? "Detection cancelled." : "";
                    return;
                }
                // Checked like the file transfer's identification (Sp4Device.CheckResponse).
                string answer = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                // Text before the RID sentence is dropped; an answer without it makes IndexOf
                // return -1, Substring throws, and the catch reports it.
                string sentence = Sp4Device.CheckResponse(answer.Substring(answer.IndexOf("$PASHR,RID")));
                if (sentence == null)
                {
                    MyError = true;
                    MyMessage = "Answer RID with a bad checksum.";
                    return;
                }
                string[] rid = sentence.Split(',');
                // The sentence splits into $PASHR, RID and seven values, so nine fields are needed
                // for index 8, the serial number, to exist.
                if (rid.Length < 9)
                {
                    MyError = true;
                    MyMessage = string.Format("Answer RID not enough fields ({0}).", rid.Length);
                    return;
                }
                settings.PartNumber = rid[4];
                settings.FirmwareVersion = rid[3];
                settings.FirmwareDate = ParseDate(rid[5]);
                settings.ExpirationDate = ParseDate(rid[6]);
                settings.SerialNumber = rid[8];
                // A part number containing "-6" marks an XDL radio; any other gives NONE.
                settings.RadioType = rid[4].Contains("-6") ? Receiver.RadioTypesEnum.XDL : Receiver.RadioTypesEnum.NONE;

                // $PASHR,PRT,<port>,<baud code>: the receiver port the host is on.
                settings.PortName = '0';
                // PortName was reset to '0' just above, so a failed PRT request or an unusable
                // answer means "all ports".
                if (Communication.MyPASHCommands.RequestPRT(Communication.MySerialPort, MyCancel) == Commands.CommandResultsEnum.OK)
                {
                    string prt = Encoding.UTF8.GetString(Communication.MyPASHCommands.MyAnswer);
                    // Split on commas and the checksum star, so fields[2] is the port value; a
                    // value that is not exactly one character is ignored.
                    string[] fields = prt.Substring(prt.IndexOf("$PASHR,PRT")).Split(',', '*');
                    if (fields.Length > 2 && fields[2].Length == 1) settings.PortName = fields[2][0];
                }
                // With the port unknown the loop runs over the four letters of "UBAC"; a known
                // port gives a one-character string and only that port is suspended.
                foreach (char port in settings.PortName == '0' ? "UBAC" : settings.PortName.ToString())
                {
                    Communication.MyPASHCommands.SuspendOutput(Communication.MySerialPort, MyCancel, port);
                }
                Thread.Sleep(1000);
                Communication.MyPASHCommands.Initialize();

                // The RID name and the part number together choose the product.
                settings.ModelName = Receiver.GetProductEnumWithRIDName(rid[2], settings.PartNumber);
                log.WriteLine(string.Format("RID {0} {1} {2} {3} on port {4}.", rid[2], settings.PartNumber, settings.SerialNumber, settings.FirmwareVersion, settings.PortName));
            }
            catch (Exception ex)
            {
                // Covers an unopenable port and a missing RID sentence too; ModelName is still
                // NONE here.
                MyError = true;
                MyMessage = ex.Message;
            }
        }

        // ddMMyyyy; empty or unreadable gives year 1 (none).
        private static DateTime ParseDate(string text)
        {
            DateTime date;
            // The match is exact in the invariant culture: seven digits, separators or an empty
            // field fail and give DateTime's default.
            return DateTime.TryParseExact(text, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : new DateTime();
        }
    }
}

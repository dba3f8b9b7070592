/*
 * Drives a receiver over a serial link using text sentences. Each public method sends one $PASHQ
 * or $PASHS line, judges the reply and returns a CommandResultsEnum. A public method first clears
 * the inherited answer buffer. It then calls a private Send helper, which writes a CRLF-terminated
 * line only when the port is open and then resets MyErrorMessage, myCommandStatus and
 * myAnswerLength. Next it waits with the inherited GetAnswer, decodes the buffer as UTF-8 and
 * looks for an expected token such as $PASHR,ACK or $PASHR followed by the sentence name. A closed
 * port gives SendFailed, a failed wait gives NoAnswer and a reply without the token gives
 * BadAnswer. All methods share that one buffer and those fields, so exchanges on one instance must
 * run one at a time.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using SerialPortCrossPlatform;

namespace CommonLoader {
    /// <summary>
    /// The class declares no fields of its own. Every method works on members inherited from
    /// Commands: the myAnswer buffer, myAnswerLength, myCommandStatus, MyErrorMessage and
    /// GetAnswer. Two exchanges running at once on one instance would therefore overwrite each
    /// other's reply and status. Some sentences are also shaped by the model name and firmware
    /// version held in Communication.MyDetectingSettings.
    /// </summary>
    public class CommandsPASH : Commands {

        #region COMMAND_RID

        /// <summary>
        /// Sends $PASHQ,RID, or $PASHQ,RID,1 when isProduct is true, and succeeds only if the
        /// decoded reply contains $PASHR,RID. The value 140 handed to GetAnswer is larger than the
        /// 20 most short queries in this class use.
        /// </summary>
        public CommandResultsEnum RequestRID(SerialPort serialPort, bool isCancel, bool isProduct = false) {

            // Zeroing every byte before sending means text left from an earlier exchange cannot
            // satisfy the Contains check below. The same loop opens almost every public method in
            // this class.
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            // A false return means the port was closed and nothing was written, so the method
            // skips the wait entirely and reports SendFailed.
            if (!SendPASHQ_RID(serialPort, isProduct)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 140)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                // GetString decodes the whole buffer, not just the received length; the zero bytes
                // left by the clearing loop become NUL characters, which do not disturb the
                // substring test.
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // String.Contains is an ordinal, case-sensitive substring test, so the token may
                // appear anywhere in the received text, after other output lines.
                if (!res.Contains("$PASHR,RID")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_VERSIONS

        /// <summary>
        /// Queries $PASHQ,VERSION and accepts any reply containing VERSION:, a token without a
        /// $PASHR prefix. It sleeps 1000 ms after sending and then calls the four-argument
        /// GetAnswer with true and the port. The option, Wi-Fi scan, file list, log list, alarm,
        /// DFC and modem test queries below use the same form.
        /// </summary>
        public CommandResultsEnum RequestVERSIONS(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_VERSION(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            // The pause runs before any reading starts, so every call takes at least one second
            // even if the receiver answers at once.
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 20, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("VERSION:")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_OPTIONS

        /// <summary>
        /// Same pause-then-read shape as RequestVERSIONS, sending $PASHQ,OPTION. It accepts any
        /// reply containing the bare word OPTION rather than a $PASHR-prefixed token.
        /// </summary>
        public CommandResultsEnum RequestOPTIONS(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_OPTION(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 20, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("OPTION")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_BTH_STATUS

        /// <summary>
        /// Queries BTH status with $PASHQ,BTH, waits with value 20 and no pause, and requires
        /// $PASHR,BTH in the reply.
        /// </summary>
        public CommandResultsEnum RequestBTH(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_BTH(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,BTH")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_BEEP

        /// <summary>
        /// Switches the TST,BEEP test ON or OFF according to enable and requires $PASHR,ACK. This
        /// send, wait and ACK shape is shared by every Configure method and most other $PASHS
        /// senders in the class.
        /// </summary>
        public CommandResultsEnum RequestTST_BEEP(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_BEEP(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_SCR

        /// <summary>
        /// enable true with mode false writes $PASHS,TST,SCR,ON,0, and mode true gives ON,1. enable
        /// false writes $PASHS,TST,SCR,OFF and ignores mode. Success requires $PASHR,ACK.
        /// </summary>
        public CommandResultsEnum RequestTST_SCR(SerialPort serialPort, bool isCancel, bool enable, bool mode) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_SCR(serialPort, enable, mode)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_BTN

        /// <summary>
        /// Turns the TST,BTN test ON or OFF. Acknowledgement is the only success condition.
        /// </summary>
        public CommandResultsEnum RequestTST_BTN(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_BTN(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_LED

        /// <summary>
        /// All five LED modes are passed on, but SendPASHS_TST_LED keeps only as many as the
        /// detected model takes: two for SP80, one for BP4 and five otherwise. With enable false it
        /// keeps none.
        /// </summary>
        public CommandResultsEnum RequestTST_LED(SerialPort serialPort, bool isCancel, bool enable, int led1Mode, int led2Mode, int led3Mode, int led4Mode, int led5Mode) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_LED(serialPort, enable, led1Mode, led2Mode, led3Mode, led4Mode, led5Mode)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_PRT

        /// <summary>
        /// portName defaults to the char '0', which SendPASHQ_PRT treats as "no port field". Any
        /// other char is appended to the query, as in $PASHQ,PRT,A.
        /// </summary>
        public CommandResultsEnum RequestPRT(SerialPort serialPort, bool isCancel, char portName = '0') {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_PRT(serialPort, portName)) {
                return (CommandResultsEnum.SendFailed);
            }
            // The GetAnswer result is not tested here; whatever is in the buffer is decoded
            // anyway. An exchange that received nothing therefore reports BadAnswer, not NoAnswer.
            GetAnswer(isCancel, 40);
            string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
            if (!res.Contains("$PASHR,PRT")) {
                return (CommandResultsEnum.BadAnswer);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_PRT_BAUDRATE

        /// <summary>
        /// Asks the receiver to change the speed of one of its ports with $PASHS,PRT, then moves
        /// the local serial port to the matching speed. baudRateCode is the number written into the
        /// sentence, while baudRate is the number given to serialPort.BaudRate. The two must
        /// describe the same speed, or traffic after the change will not be readable.
        /// </summary>
        public CommandResultsEnum ConfigurePortBaudRate(SerialPort serialPort, bool isCancel, char port, int baudRate, int baudRateCode, bool noWait = false) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_PRT(serialPort, port, baudRateCode)) {
                return (CommandResultsEnum.SendFailed);
            }
            // Without noWait, the local port is closed, retuned and reopened before the wait, so
            // the acknowledgement is read at the new speed. For example, baudRate 115200 leaves
            // the port at 115200 when GetAnswer starts.
            if (!noWait) {
                serialPort.Close();
                serialPort.BaudRate = baudRate;
                serialPort.Open();
                if (!GetAnswer(isCancel, 20)) {
                    return (CommandResultsEnum.NoAnswer);
                }
                else {
                    string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                    if (!res.Contains("$PASHR,ACK")) {
                        return (CommandResultsEnum.BadAnswer);
                    }
                }
            }
            else {
                // With noWait, no reply is read at all. The method gives the receiver 4000 ms,
                // reopens at baudRate, waits another 1000 ms and reports OK.
                Thread.Sleep(4000);
                serialPort.Close();
                serialPort.BaudRate = baudRate;
                serialPort.Open();
                Thread.Sleep(1000);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_PORT_COMMUNICATION_MODE

        /// <summary>
        /// is232 selects the last field: true writes 232 and false writes 422 after the port char.
        /// For example, port 'B' with is232 false gives $PASHS,MDP,B,422.
        /// </summary>
        public CommandResultsEnum ConfigurePortCommunicationMode(SerialPort serialPort, bool isCancel, char port, bool is232) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_MDP(serialPort, port, is232)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_BACKLIGHT

        /// <summary>
        /// Sends $PASHS,BKL with timeout as its only value. That timeout travels to the receiver;
        /// the local wait still uses the fixed value 20.
        /// </summary>
        public CommandResultsEnum ConfigureBacklight(SerialPort serialPort, bool isCancel, int timeout) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            // On models without an OLED screen the method returns OK without writing anything. A
            // caller cannot tell a skipped call from an acknowledged one, and the buffer has
            // already been cleared either way.
            if (!Receiver.IsOLEDScreen(Communication.MyDetectingSettings.ModelName)) {
                return CommandResultsEnum.OK;
            }
            if (!SendPASHS_BKL(serialPort, timeout)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_WIFI

        /// <summary>
        /// Turns WFI on or off. Unlike most methods, the caller chooses the value handed to
        /// GetAnswer through the timeout argument.
        /// </summary>
        public CommandResultsEnum RequestWIFIPowerState(SerialPort serialPort, bool isCancel, bool enable, int timeout) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_WFI(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, timeout)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
                else {
                    // This is the only success path in the class that writes myCommandStatus after
                    // the wait. It puts the status back to Sent, the value every Send helper
                    // leaves.
                    myCommandStatus = CommandStatusEnum.Sent;
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Starts a scan with the $PASHS form and only needs an ACK. The scan results come from a
        /// separate $PASHQ exchange in RequestGetWIFIScan.
        /// </summary>
        public CommandResultsEnum RequestStartWIFIScan(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_WFI_SCN(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Fetches scan results with the pause-then-read form and requires $PASHR,WFI,SCN. Nothing
        /// here checks that a scan was started first.
        /// </summary>
        public CommandResultsEnum RequestGetWIFIScan(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_WFI_SCN(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 20, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,WFI,SCN")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// mode is written unchecked as the last field. For example, mode 2 gives
        /// $PASHS,WFI,PAR,MOD,2. Success requires an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureWIFIAccessModeMode(SerialPort serialPort, bool isCancel, int mode) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_WFI_MOD(serialPort, mode)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_POWER

        /// <summary>
        /// Queries $PASHQ,PWR with wait value 40, twice the usual 20, and requires $PASHR,PWR in
        /// the reply.
        /// </summary>
        public CommandResultsEnum RequestPowerParameters(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_PWR(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,PWR")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Sends the fixed $PASHS,PWR,OFF line and reports OK once $PASHR,ACK arrives.
        /// </summary>
        public CommandResultsEnum RequestPowerOFF(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_PWR_OFF(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_CTS

        /// <summary>
        /// Per-port CTS switch. For example, port 'A' with enable true writes $PASHS,CTS,A,ON, and
        /// enable false ends the line with OFF instead.
        /// </summary>
        public CommandResultsEnum ConfigureCTS(SerialPort serialPort, bool isCancel, char port, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_CTS(serialPort, port, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_SUSPEND_OUTPUT

        /// <summary>
        /// Suspend and resume both go through SendPASHS_OUT and differ only in its enable argument:
        /// false here writes OFF, and ResumeOutput passes true for ON.
        /// </summary>
        public CommandResultsEnum SuspendOutput(SerialPort serialPort, bool isCancel, char port) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_OUT(serialPort, port, false)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Mirror of SuspendOutput with ON as the last field. It needs the same ACK.
        /// </summary>
        public CommandResultsEnum ResumeOutput(SerialPort serialPort, bool isCancel, char port) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_OUT(serialPort, port, true)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Uses the ALL form, $PASHS,OUT,ALL,port,OFF, instead of the single OUT sentence. No
        /// sender in this class writes an ALL,ON counterpart, so ResumeOutput is the only way back
        /// it offers.
        /// </summary>
        public CommandResultsEnum DisableOutput(SerialPort serialPort, bool isCancel, char port) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_OUT_ALL(serialPort, port)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_OUTPUT_TEST

        /// <summary>
        /// Queries the TST,EXP test and needs the matching $PASHR,TST,EXP token, not an ACK.
        /// </summary>
        public CommandResultsEnum RequestTST_EXP(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_TST_EXP(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,EXP")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_OTI

        /// <summary>
        /// Queries the TST,OTI test and needs $PASHR,TST,OTI in the reply.
        /// </summary>
        public CommandResultsEnum RequestTST_OTI(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_TST_OTI(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,OTI")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_FIL_DEL

        /// <summary>
        /// Deletes fileName from the given memory. The sentence keeps an empty field between the
        /// two: memory 0 and name X give $PASHS,FIL,DEL,0,,X. The wait value 180 is among the
        /// larger ones in this class.
        /// </summary>
        public CommandResultsEnum RequestFileDelete(SerialPort serialPort, bool isCancel, int memory, string fileName) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_FIL_DEL(serialPort, memory, fileName)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 180)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_FMT

        /// <summary>
        /// Writes $PASHS,FMT with memory and returns OK straight after the write. GetAnswer is
        /// never called, so isCancel goes unused and any reply stays unread by this method.
        /// </summary>
        public CommandResultsEnum RequestFormatMemory(SerialPort serialPort, bool isCancel, int memory) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_FMT(serialPort, memory)) {
                return (CommandResultsEnum.SendFailed);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_FIL_STS

        /// <summary>
        /// Queries FIL,STS for one memory and needs $PASHR,FIL,STS.
        /// </summary>
        public CommandResultsEnum RequestMemoryStatus(SerialPort serialPort, bool isCancel, int memory) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_FIL_STS(serialPort, memory)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,FIL,STS")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Lists the files in one memory after the one-second pause. It hands 1200 to the
        /// four-argument GetAnswer, the largest value among the pause-then-read queries, and
        /// requires $PASHR,FIL,LST.
        /// </summary>
        public CommandResultsEnum RequestFilesList(SerialPort serialPort, bool isCancel, int memory) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_FIL_LST(serialPort, memory)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 1200, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,FIL,LST")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_LOG_LIST

        /// <summary>
        /// Lists log files with the pause-then-read form and wait value 400, requiring
        /// $PASHR,LOG,LST.
        /// </summary>
        public CommandResultsEnum RequestLogFilesList(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_LOG_LST(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 400, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,LOG,LST")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// index is written as the only field after LOG,DEL. For example, index 3 gives
        /// $PASHS,LOG,DEL,3. Success needs an ACK.
        /// </summary>
        public CommandResultsEnum RequestLogFileDelete(SerialPort serialPort, bool isCancel, int index) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_LOG_DEL(serialPort, index)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_FIL_CUR

        /// <summary>
        /// Queries FIL,CUR and needs $PASHR,FIL,CUR. The fixed value 20 is used for the wait.
        /// </summary>
        public CommandResultsEnum RequestCurrentGFileRecorded(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_FIL_CUR(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,FIL,CUR")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MEM

        /// <summary>
        /// Sends $PASHS,MEM with the memory number and needs an ACK.
        /// </summary>
        public CommandResultsEnum SelectMemory(SerialPort serialPort, bool isCancel, int memory) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_MEM(serialPort, memory)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP

        /// <summary>
        /// Switches RDP on or off with wait value 80 and needs an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureRadioPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_RDP(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 80)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_TYP

        /// <summary>
        /// radioType is written after the fixed D field, as $PASHS,RDP,TYP,D,radioType. The wait
        /// uses 80 and success needs an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureRadioType(SerialPort serialPort, bool isCancel, string radioType) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_RDP_TYP(serialPort, radioType)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 80)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// The check includes the trailing comma, $PASHR,RDP,TYP,D, so the reply must carry the D
        /// field followed by a value to count as good.
        /// </summary>
        public CommandResultsEnum RequestRadioType(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_RDP_TYP(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,RDP,TYP,D,")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_PAR

        /// <summary>
        /// Only writes $PASHQ,RDP,PAR,D and returns OK. Like RequestFormatMemory, it never waits,
        /// so the parameter reply is left in the stream for the caller to read.
        /// </summary>
        public CommandResultsEnum RequestRadioSettings(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_RDP_PAR(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_CHT

        /// <summary>
        /// Waits for a reply but applies no content check, so any data that satisfies GetAnswer
        /// yields OK.
        /// </summary>
        public CommandResultsEnum RequestRadioChannelTable(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_RDP_CHT(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_LVL

        /// <summary>
        /// Uses 1500, the largest wait value in the class, and like RequestRadioChannelTable it
        /// accepts any reply without looking at its text.
        /// </summary>
        public CommandResultsEnum RequestRadioReceptionLevel(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_RDP_LVL(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 1500)) {
                return (CommandResultsEnum.NoAnswer);
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_CFG

        /// <summary>
        /// BP4 receivers get $PASHS,RDP,CFG and every other model gets $PASHS,TST,BOM,12. Both
        /// paths then share one wait with value 20 and the same ACK check.
        /// </summary>
        public CommandResultsEnum RequestRadioServiceMode(SerialPort serialPort, bool isCancel, Receiver.ProductTypesEnum modelName) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (Receiver.IsReceiverTypeBP4(modelName)) {
                if (!SendPASHS_RDP_CFG(serialPort)) {
                    return (CommandResultsEnum.SendFailed);
                }
            }
            else {
                if (!SendPASHS_TST_BOM(serialPort)) {
                    return (CommandResultsEnum.SendFailed);
                }
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RDP_cfg for reception level

        /// <summary>
        /// Runs a fixed sequence of RDP sentences through RequestSendCommand, each waiting with
        /// value 400 for its expected token. Before the restore step, each failure tries to put the
        /// PCC setting back and then returns the failure it hit. The last step picks the PAR line
        /// from the firmware major version and the channel spacing. The result is OK only if every
        /// step succeeded.
        /// </summary>
        public CommandResultsEnum ConfigureRadioForLevelTest(SerialPort serialPort, bool isCancel, bool isChannelSpacing12_5) {

            CommandResultsEnum result;

            // The first step has not changed anything yet, so its failure returns at once with no
            // rollback.
            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,CMD,D\r\n");
            if (result != CommandResultsEnum.OK) {
                return result;
            }
            //PCC, reset old transmit/receive ratio
            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,c4,4,014401ba\r\n", "$PASHR,RDP");
            if (result != CommandResultsEnum.OK) {
                // After each failure from here on, the method sends the same PCC line used by the
                // restore step below, ignores the result of that rollback and returns the original
                // failure.
                RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
                return result;
            }

            // The two CHF lines differ only in the field after XDL,1 (0, then 1) and carry the
            // same value 464.6.
            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,CHF,D,XDL,1,0,464.6\r\n");
            if (result != CommandResultsEnum.OK) {
                RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
                return result;
            }
            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,CHF,D,XDL,1,1,464.6\r\n");
            if (result != CommandResultsEnum.OK) {
                RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
                return result;
            }
            //PCC, activate "transmit only" mode

            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9e,4,011ee1\r\n", "$PASHR,RDP");
            if (result != CommandResultsEnum.OK) {
                RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
                return result;
            }

            //PCC, restore "transmit/receive ratio"
            result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
            if (result != CommandResultsEnum.OK) {
                return result;
            }

            // Only the text before the first dot is used. "4.1" gives 4, which is above 3, so the
            // channel spacing chooses 9600 or 19200. "3.9" gives 3 and always 9600. A part that is
            // not an integer makes Convert.ToInt32 throw a FormatException, and a null version
            // throws on Split.
            string[] fw = Communication.MyDetectingSettings.FirmwareVersion.Split('.');
            if (Convert.ToInt32(fw[0]) > 3) {
                // With spacing 12.5 the PAR line carries 9600; otherwise it carries 19200. The
                // rest of both lines is identical.
                if (isChannelSpacing12_5) {
                    result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PAR,D,XDL,1,AUT,0,9600,MED,0,0,2\r\n");
                }
                else {
                    result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PAR,D,XDL,1,AUT,0,19200,MED,0,0,2\r\n");
                }
            }
            else {
                result = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PAR,D,XDL,1,AUT,0,9600,MED,0,0,2\r\n");
            }
            if (result != CommandResultsEnum.OK) {
                return result;
            }

            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_CPD

        /// <summary>
        /// Queries CPD,MOD and requires $PASHR,CPD,MOD in the reply.
        /// </summary>
        public CommandResultsEnum RequestReceiverModeSettings(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_CPD_MOD(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,CPD,MOD")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_%GPSPAR_NME

        /// <summary>
        /// Enables or disables one periodic message through SendPASHS_NME and always requires
        /// $PASHR,ACK. With enable true and period 0, the helper writes a one-off $PASHQ query for
        /// any message other than TTT, yet this method still waits for an ACK token.
        /// </summary>
        public CommandResultsEnum RequestPeriodicNME(SerialPort serialPort, bool isCancel, string message, char port, int period, bool enable, int antenna) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_NME(serialPort, message, port, period, enable, antenna)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #region COMMAND_NME_message


        /// <summary>
        /// Fixes port 'A', period 0 and enable true, so SendPASHS_NME writes a one-off query. For
        /// example, message GGA with antenna 0 writes $PASHQ,GGA and antenna 2 writes $PASHQ,2,GGA.
        /// Message TTT instead writes $PASHS,NME,TTT,A,ON.
        /// </summary>
        public CommandResultsEnum RequestNMEMessage(SerialPort serialPort, bool isCancel, string message, int antenna) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_NME(serialPort, message, 'A', 0, true, antenna)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // Either form of reply is accepted: for GGA, a buffer containing $PASHR,GGA, or
                // $GPGGA, passes. The trailing comma keeps a longer message name starting with the
                // same letters from matching.
                if ((!res.Contains(String.Format("$PASHR,{0},", message))) && (!res.Contains(String.Format("$GP{0},", message)))) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #endregion

        #region COMMAND_%ATM

        /// <summary>
        /// With enable true, the ON field is followed by a fixed 1, as in $PASHS,ATM,msg,A,ON,1.
        /// OFF has no extra field.
        /// </summary>
        public CommandResultsEnum RequestATM(SerialPort serialPort, bool isCancel, string message, char port, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_ATM(serialPort, message, port, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_REC

        /// <summary>
        /// state is written as a single char after REC, with no check of its value. Success
        /// requires an ACK.
        /// </summary>
        public CommandResultsEnum RequestRecordGFile(SerialPort serialPort, bool isCancel, char state) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_REC(serialPort, state)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #region COMMAND_UPL

        /// <summary>
        /// Sends the fixed line $PASHS,UPL,PAR,MOD,0 and needs an ACK. No arguments beyond the port
        /// and the cancel flag are used.
        /// </summary>
        public CommandResultsEnum ConfigureUpgrade(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_UPL_PAR(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// An empty upgradeFileName sends $PASHS,UPL,UPG with no file field. The wait value is 40.
        /// </summary>
        public CommandResultsEnum RequestUpgrade(SerialPort serialPort, bool isCancel, string upgradeFileName) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_UPL_UPG(serialPort, upgradeFileName)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_ALM
        /// <summary>
        /// level is written after ALR. The reply is read with the pause-then-read form and wait
        /// value 400, and must contain $PASHR,ALR.
        /// </summary>
        public CommandResultsEnum RequestAlarms(SerialPort serialPort, bool isCancel, int level) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_ALR(serialPort, level)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 400, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ALR")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Acknowledges alarms with $PASHS,ALR,ACK. Success means the reply carries an ACK within a
        /// wait of value 80.
        /// </summary>
        public CommandResultsEnum RequestAlarmsReset(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_ALR_ACK(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 80)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM
        #region COMMAND_MDM_PAR

        /// <summary>
        /// Writes all five modem parameters in one sentence, labelled NET, APN, PIN, LGN and PWD.
        /// It waits with value 180 for an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureModemSettings(SerialPort serialPort, bool isCancel, int net, string apn, string pin, string login, string password) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_MDM_PAR(serialPort, net, apn, pin, login, password)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 180)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }




        /// <summary>
        /// Sends only the NET field, through the one-argument SendPASHS_MDM_PAR overload, leaving
        /// the other modem parameters out of the sentence. The wait and ACK check are the same as
        /// in ConfigureModemSettings.
        /// </summary>
        public CommandResultsEnum ConfigureModemSettingsAuto(SerialPort serialPort, bool isCancel, int net) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_MDM_PAR(serialPort, net)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 180)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_ANT

        /// <summary>
        /// internalAntenna true writes ANT,INT and false writes ANT,EXT. The wait value is 120.
        /// </summary>
        public CommandResultsEnum ConfigureModemAntenna(SerialPort serialPort, bool isCancel, bool internalAntenna) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_MDM_PAR_ANT(serialPort, internalAntenna)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 120)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_SONOFF

        /// <summary>
        /// Turns the modem on or off and needs an ACK. The wait value depends on the direction.
        /// </summary>
        public CommandResultsEnum ConfigureModemPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_MDM(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            // Switching on waits with value 40, while switching off uses 400, ten times as much.
            int timeout = 40;
            if (!enable) {
                timeout = 400;
            }
            if (!GetAnswer(isCancel, timeout)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_CFG

        /// <summary>
        /// Queries the whole MDM configuration with wait value 40. Any reply containing $PASHR,MDM
        /// passes, which includes the STS reply.
        /// </summary>
        public CommandResultsEnum RequestModemSettings(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_MDM(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,MDM")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_STS

        /// <summary>
        /// Queries MDM,STS and needs the narrower $PASHR,MDM,STS token.
        /// </summary>
        public CommandResultsEnum RequestModemStatus(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_MDM_STS(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,MDM,STS")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_DBG

        /// <summary>
        /// Sends DBG,MDM ON or OFF and gives GetAnswer 1200 before requiring an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureModemPartialPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_DBG_MDM(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 1200)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_STOP

        /// <summary>
        /// Sends DBG,MDM,STOP with wait value 900 and needs an ACK.
        /// </summary>
        public CommandResultsEnum RequestModemONInterrupt(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_DBG_MDM_STOP(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 900)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_DIV

        /// <summary>
        /// Writes TST,MDM,DIV ON or OFF with wait value 40.
        /// </summary>
        public CommandResultsEnum ConfigureDiversityState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_MDM_DIV(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_MDM_VER

        /// <summary>
        /// Queries TST,MDM,VER with wait value 800 and requires the matching $PASHR,TST,MDM,VER
        /// token.
        /// </summary>
        public CommandResultsEnum RequestModemVersion(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_TST_MDM_VER(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 800)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,MDM,VER")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_HID

        /// <summary>
        /// Queries TST,HID with wait value 40 and requires $PASHR,TST,HID.
        /// </summary>
        public CommandResultsEnum RequestHardwareId(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_TST_HID(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,HID")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion
        #endregion

        #region COMMAND_BTH

        /// <summary>
        /// Turns BTH on or off with wait value 400 and needs an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureBluetoothPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_BTH(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 400)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        /// <summary>
        /// Sends any caller-built line verbatim, so the command must include its own \r\n. If
        /// answer is not empty, it waits with the fixed value 400 and requires that text in the
        /// reply, defaulting to $PASHR,ACK.
        /// </summary>
        public CommandResultsEnum RequestSendCommand(SerialPort serialPort, bool isCancel, string command, string answer = "$PASHR,ACK") {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendCommand(serialPort, command)) {
                return (CommandResultsEnum.SendFailed);
            }
            // An empty answer string means fire-and-forget. The method returns OK right after the
            // write and never calls GetAnswer.
            if (answer != "") {
                if (!GetAnswer(isCancel, 400)) {
                    return (CommandResultsEnum.NoAnswer);
                }
                else {
                    string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                    if (!res.Contains(answer)) {
                        return (CommandResultsEnum.BadAnswer);
                    }
                }
            }
            return (CommandResultsEnum.OK);
        }

        #region COMMAND_TST_CHG

        /// <summary>
        /// The meaning of enable and testEnable depends on the model. SendPASHS_TST_CHG ignores
        /// testEnable on SP80, and on other models it ignores enable when testEnable is false.
        /// </summary>
        public CommandResultsEnum RequestTST_CHG(SerialPort serialPort, bool isCancel, bool enable, bool testEnable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_CHG(serialPort, enable, testEnable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_RST

        /// <summary>
        /// Sends $PASHS,RST and waits with value 1500. On an OEM board, a first reply that carries
        /// $PMGNGO but no ACK starts a second wait of the same length, and only that second reply
        /// is checked for the ACK.
        /// </summary>
        public CommandResultsEnum RequestReset(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_RST(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 1500)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // Other models, and OEM replies that already hold the ACK or lack $PMGNGO, go
                // through a single ACK check.
                if (Receiver.IsOEMBoard(Communication.MyDetectingSettings.ModelName)) {
                    if (res.Contains("$PMGNGO") && !res.Contains("$PASHR,ACK")) {
                        // The buffer is cleared again so that the $PMGNGO text cannot linger in
                        // the second reply that is checked.
                        for (int i = 0; i < myAnswer.Length; i++) {
                            myAnswer[i] = 0;
                        }
                        // These two assignments repeat the reset each Send helper does after
                        // writing. The second GetAnswer can then start over without resending the
                        // reset.
                        myAnswerLength = 0;
                        myCommandStatus = CommandStatusEnum.Sent;
                        if (!GetAnswer(isCancel, 1500)) {
                            return (CommandResultsEnum.NoAnswer);
                        }
                        res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                        if (!res.Contains("$PASHR,ACK")) {
                            return (CommandResultsEnum.BadAnswer);
                        }
                    }
                    else {
                        if (!res.Contains("$PASHR,ACK")) {
                            return (CommandResultsEnum.BadAnswer);
                        }
                    }
                }
                else {
                    if (!res.Contains("$PASHR,ACK")) {
                        return (CommandResultsEnum.BadAnswer);
                    }
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_CONFIG_DEL

        /// <summary>
        /// Sends $PASHS,TST,CONFIG,DEL and requires an ACK within a wait of value 20.
        /// </summary>
        public CommandResultsEnum RequestConfigDel(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_CONFIG_DEL(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_OPTION

        public CommandResultsEnum SendOption(SerialPort serialPort, bool isCancel, string identifier, string unlockCode) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_OPTION(serialPort, identifier, unlockCode)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 120)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // This test comes before the ACK test. For identifier "@1", a reply containing
                // REGION RESTRICTED returns GeoFence even if it also holds an ACK; for other
                // identifiers, that text is ignored.
                if ((identifier == "@1") && (res.Contains("REGION RESTRICTED"))) {
                    return (CommandResultsEnum.GeoFence);
                }
                else if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_OPT_CHK

        /// <summary>
        /// Checks an unlock code with $PASHQ,OPT,CHK and needs $PASHR,OPT,CHK. The code is not
        /// altered before being written.
        /// </summary>
        public CommandResultsEnum RequestCheckOption(SerialPort serialPort, bool isCancel, string unlockCode) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_OPT_CHK(serialPort, unlockCode)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,OPT,CHK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_ATH

        /// <summary>
        /// Queries ATH settings and needs $PASHR,ATH in the reply.
        /// </summary>
        public CommandResultsEnum RequestAntiTheftSettings(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_ATH(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ATH")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_LCK

        /// <summary>
        /// Queries LCK settings and needs $PASHR,LCK.
        /// </summary>
        public CommandResultsEnum RequestLockModeSettings(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_LCK(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,LCK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_VLP

        /// <summary>
        /// Queries VLP settings and needs $PASHR,VLP.
        /// </summary>
        public CommandResultsEnum RequestValidityPeriodSettings(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_VLP(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,VLP")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_INI

        /// <summary>
        /// value is written after INI without any range check, and the wait value is 80.
        /// </summary>
        public CommandResultsEnum RequestINI(SerialPort serialPort, bool isCancel, int value) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_INI(serialPort, value)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 80)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_GLB
        #region GLB

        /// <summary>
        /// Switches GLB ON or OFF and requires an ACK within a wait of value 20.
        /// </summary>
        public CommandResultsEnum ConfigureLBand(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_GLB(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion
        #region RTX

        /// <summary>
        /// Switches the LBN,USE,RTX setting ON or OFF and needs an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureLBandRTX(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_LBN_USE_RTX(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion
        #endregion

        #region COMMAND_SSN

        /// <summary>
        /// Writes both passwords and the serial number in that order. A trailing 1 field is added
        /// when isProduct is true, matching the product form of RequestRID. The wait value is 80.
        /// </summary>
        public CommandResultsEnum ConfigureSerialNumber(SerialPort serialPort, bool isCancel, string password1, string password2, string serialNumber, bool isProduct) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_SSN(serialPort, password1, password2, serialNumber, isProduct)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 80)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_TST_MFI

        /// <summary>
        /// Queries TST,MFI and needs $PASHR,TST,MFI in the reply.
        /// </summary>
        public CommandResultsEnum RequestTST_MFI(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_TST_MFI(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,MFI")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_LCK_MOD_OFF

        /// <summary>
        /// Writes the password as the last field of $PASHS,LCK,MOD,OFF and needs an ACK.
        /// </summary>
        public CommandResultsEnum RequestLockModeOFF(SerialPort serialPort, bool isCancel, string password) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_LCK_MOD_OFF(serialPort, password)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_ATH_OFF

        /// <summary>
        /// Writes the password as the last field of $PASHS,ATH,OFF and needs an ACK.
        /// </summary>
        public CommandResultsEnum RequestAntiTheftOFF(SerialPort serialPort, bool isCancel, string password) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_ATH_OFF(serialPort, password)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_ETH
        #region PowerState

        /// <summary>
        /// Switches ETH on or off with wait value 180 and needs an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureEthernetPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_ETH(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 180)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region ADD

        /// <summary>
        /// address is written as given after ETH,PAR,ADD. Its format is not checked here.
        /// </summary>
        public CommandResultsEnum ConfigureStaticEthernetAddress(SerialPort serialPort, bool isCancel, string address) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_ETH_ADD(serialPort, address)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #region Enable DHCP

        /// <summary>
        /// enable becomes 1 or 0 in the DHP field, for example $PASHS,ETH,PAR,DHP,1 for true.
        /// </summary>
        public CommandResultsEnum ConfigureEthernetDHCPMode(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_ETH_DHCP(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region Status

        /// <summary>
        /// Queries ETH status and needs $PASHR,ETH in the reply.
        /// </summary>
        public CommandResultsEnum RequestEthernetStatus(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_ETH(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ETH")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion
        #endregion

        #region COMMAND_SNS

        /// <summary>
        /// isDUO true writes SNS,DUO with sensorIndex. isDUO false writes SNS,SOL and ignores
        /// sensorIndex.
        /// </summary>
        public CommandResultsEnum ConfigureMultipleSensorMode(SerialPort serialPort, bool isCancel, bool isDUO, int sensorIndex) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHS_SNS(serialPort, isDUO, sensorIndex)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_PPS
        #region Pulse Period

        /// <summary>
        /// Two acknowledged sentences are sent in order: PPS first, then PHE. The second is sent
        /// only after the first is acknowledged, so a failure part-way leaves only the PPS line
        /// applied.
        /// </summary>
        public CommandResultsEnum ConfigurePPSPulsePeriod(SerialPort serialPort, bool isCancel, int period) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_PPS_PTT(serialPort, period)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
                else {

                    // The buffer is cleared again before the second sentence, so the first ACK
                    // cannot be mistaken for the second one.
                    for (int i = 0; i < myAnswer.Length; i++) {
                        myAnswer[i] = 0;
                    }
                    if (!SendPASHS_PPS_TTT(serialPort, period)) {
                        return (CommandResultsEnum.SendFailed);
                    }
                    if (!GetAnswer(isCancel, 20)) {
                        return (CommandResultsEnum.NoAnswer);
                    }
                    else {
                        res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                        if (!res.Contains("$PASHR,ACK")) {
                            return (CommandResultsEnum.BadAnswer);
                        }
                    }
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion
        #endregion

        #region COMMAND_AST

        /// <summary>
        /// Queries AST, pauses 200 ms, a shorter pause than the other pause-then-read queries, and
        /// reads with wait value 40.
        /// </summary>
        public CommandResultsEnum RequestGNSSAntennasStatus(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_AST(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(200);
            if (!GetAnswer(isCancel, 40, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // A reply passes if it contains either $PASHR,1 or $PASHR,2; having just one of
                // them is enough.
                if ((!res.Contains("$PASHR,1")) && (!res.Contains("$PASHR,2"))) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_GLB

        /// <summary>
        /// Queries GLB status and needs $PASHR,GLB in the reply.
        /// </summary>
        public CommandResultsEnum RequestLBANDStatus(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_GLB(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,GLB")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion
        #region COMMAND_BCN

        /// <summary>
        /// Switches BCN on or off and gives GetAnswer 1200 before requiring an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureBeaconPowerState(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_BCN(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 1200)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// frequency and bitrate default to 0 and are written only in mode MAN. For example, mode
        /// MAN with frequency 300.5 and bitrate 100 writes FRQ,300.5,BRT,100; any other mode sends
        /// MOD alone.
        /// </summary>
        public CommandResultsEnum ConfigureBeaconParameters(SerialPort serialPort, bool isCancel, string mode, double frequency = 0, int bitrate = 0) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_BCN_PAR(serialPort, mode, frequency, bitrate)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 120)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Queries BCN and needs the token $PASHR,BCN,K, including its trailing comma.
        /// </summary>
        public CommandResultsEnum RequestBeaconPowerState(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_BCN(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,BCN,K,")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion
        #region COMMAND_MSS

        /// <summary>
        /// Queries MSS, but the reply it needs is a $GPMSS line rather than a $PASHR one.
        /// </summary>
        public CommandResultsEnum RequestBeaconStatus(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_MSS(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$GPMSS")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_GGA
        /// <summary>
        /// Queries GGA and needs a $GPGGA line in the reply.
        /// </summary>
        public CommandResultsEnum RequestCurrentPosition(SerialPort serialPort, bool isCancel) {
            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }
            if (!SendPASHQ_GGA(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$GPGGA")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #region COMMAND_DBG_PART
        /// <summary>
        /// Writes the part number as the last field of DBG,PART and needs an ACK within a wait of
        /// value 20.
        /// </summary>
        public CommandResultsEnum ConfigurePartNumber(SerialPort serialPort, bool isCancel, string partNumber) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_DBG_PART(serialPort, partNumber)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_DFC

        /// <summary>
        /// Writes memory and fileName into DFC,SET and waits with value 40 for an ACK.
        /// </summary>
        public CommandResultsEnum ConfigureDefaultConfigurationFile(SerialPort serialPort, bool isCancel, int memory, string fileName) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_DFC_SET(serialPort, memory, fileName)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 40)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Queries DFC with the pause-then-read form and wait value 400, requiring $PASHR,DFC.
        /// </summary>
        public CommandResultsEnum RequestDFC(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_DFC(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 400, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,DFC")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        /// <summary>
        /// Sends $PASHS,DFC,DEL and needs an ACK.
        /// </summary>
        public CommandResultsEnum RequestDFCDelete(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_DFC_DEL(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_BTH_PRM

        /// <summary>
        /// Sends the $PASHS form BTH,PRM, despite the Request name, so success means an ACK rather
        /// than a data reply.
        /// </summary>
        public CommandResultsEnum RequestBTHVisible(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_BTH_PRM(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,ACK")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_SCL

        /// <summary>
        /// Queries SCL and needs $PASHR,SCL in the reply.
        /// </summary>
        public CommandResultsEnum RequestSecurityLevel(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHQ_SCL(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            if (!GetAnswer(isCancel, 20)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,SCL")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }

        #endregion

        #region COMMAND_CHEK_MODEM
        /// <summary>
        /// Sends one of two fixed modem command lines through TST,MDM,CMD after pausing. It expects
        /// $PASHR,TST,MDM,RSP rather than an ACK and uses wait value 400.
        /// </summary>
        public CommandResultsEnum ConfigureModemTransmitTestMode(SerialPort serialPort, bool isCancel, bool enable) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_MDM_XMIT(serialPort, enable)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 400, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            else {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,MDM,RSP")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #region COMMAND_LVL_MODEM
        /// <summary>
        /// Sends a fixed modem command line and reads with wait value 1500 after a one-second
        /// pause. It needs $PASHR,TST,MDM,RSP.
        /// </summary>
        public CommandResultsEnum RequestModemLevelTestMode(SerialPort serialPort, bool isCancel) {

            for (int i = 0; i < myAnswer.Length; i++) {
                myAnswer[i] = 0;
            }

            if (!SendPASHS_TST_MDM_RCV(serialPort)) {
                return (CommandResultsEnum.SendFailed);
            }
            Thread.Sleep(1000);
            if (!GetAnswer(isCancel, 1500, true, serialPort)) {
                return (CommandResultsEnum.NoAnswer);
            }
            {
                string res = System.Text.Encoding.UTF8.GetString(MyAnswer);
                if (!res.Contains("$PASHR,TST,MDM,RSP")) {
                    return (CommandResultsEnum.BadAnswer);
                }
            }
            return (CommandResultsEnum.OK);
        }
        #endregion

        #region PRIVATE_METHODS

        #region SEND_PASHQ_RID

        /// <summary>
        /// isProduct adds a ,1 field. After writing, this helper clears MyErrorMessage, sets
        /// myCommandStatus to Sent and zeroes myAnswerLength, the reset every Send helper below
        /// repeats so the following wait starts empty. On a closed port it only logs through
        /// Debug.WriteLine, which is compiled out of release builds, and returns false.
        /// </summary>
        private bool SendPASHQ_RID(SerialPort stream, bool isProduct = false) {
            if (stream.IsOpen) {

                if (isProduct) {
                    stream.Write("$PASHQ,RID,1\r\n");
                }
                else {
                    stream.Write("$PASHQ,RID\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,RID failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_VERSION

        /// <summary>
        /// Writes the fixed $PASHQ,VERSION line with no arguments.
        /// </summary>
        private bool SendPASHQ_VERSION(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,VERSION\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,VERSION failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_OPTION

        /// <summary>
        /// Writes the fixed $PASHQ,OPTION line.
        /// </summary>
        private bool SendPASHQ_OPTION(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,OPTION\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,OPTION failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_BTH

        /// <summary>
        /// Writes the fixed $PASHQ,BTH line.
        /// </summary>
        private bool SendPASHQ_BTH(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,BTH\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,BTH failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_TST_BEEP

        /// <summary>
        /// enable picks ON or OFF for TST,BEEP; no other value is possible.
        /// </summary>
        private bool SendPASHS_TST_BEEP(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,TST,BEEP,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,TST,BEEP,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,BEEP failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_SCR

        /// <summary>
        /// Convert.ToInt32 turns the bool mode into 1 or 0, so ON is always followed by a numeric
        /// field.
        /// </summary>
        private bool SendPASHS_TST_SCR(SerialPort stream, bool enable, bool mode) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write(string.Format("$PASHS,TST,SCR,ON,{0}\r\n", Convert.ToInt32(mode)));
                }
                else {
                    stream.Write("$PASHS,TST,SCR,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,SCR failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_BTN

        /// <summary>
        /// ON or OFF for TST,BTN, chosen by enable.
        /// </summary>
        private bool SendPASHS_TST_BTN(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,TST,BTN,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,TST,BTN,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,BTN failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_LED

        /// <summary>
        /// SP80 is tested before BP4, and a model that is neither gets all five mode fields. For
        /// example, SP80 with modes 1 and 2 writes $PASHS,TST,LED,ON,1,2.
        /// </summary>
        private bool SendPASHS_TST_LED(SerialPort stream, bool enable, int led1Mode, int led2Mode, int led3Mode, int led4Mode, int led5Mode) {
            if (stream.IsOpen) {
                if (enable) {
                    if (Receiver.IsReceiverTypeSP80(Communication.MyDetectingSettings.ModelName)) {
                        stream.Write(String.Format("$PASHS,TST,LED,ON,{0},{1}\r\n", led1Mode, led2Mode));
                    }
                    else if (Receiver.IsReceiverTypeBP4(Communication.MyDetectingSettings.ModelName)) {
                        stream.Write(String.Format("$PASHS,TST,LED,ON,{0}\r\n", led1Mode));
                    }
                    else {
                        stream.Write(String.Format("$PASHS,TST,LED,ON,{0},{1},{2},{3},{4}\r\n", led1Mode, led2Mode, led3Mode, led4Mode, led5Mode));
                    }
                }
                else {
                    stream.Write("$PASHS,TST,LED,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,LED failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_BKL

        /// <summary>
        /// timeout is formatted as a plain integer, for example 30 gives $PASHS,BKL,30.
        /// </summary>
        private bool SendPASHS_BKL(SerialPort stream, int timeout) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,BKL,{0}\r\n", timeout));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,BKL failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_PRT

        /// <summary>
        /// '0' is a sentinel for the bare query, so a port actually named '0' cannot be requested
        /// by name through this helper.
        /// </summary>
        private bool SendPASHQ_PRT(SerialPort stream, char portName = '0') {
            if (stream.IsOpen) {
                if (portName == '0') {
                    stream.Write("$PASHQ,PRT\r\n");
                }
                else {
                    stream.Write(string.Format("$PASHQ,PRT,{0}\r\n", portName));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,PRT failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_PRT

        /// <summary>
        /// The baudRate parameter receives baudRateCode from ConfigurePortBaudRate, so the number
        /// written is the code, not the bits-per-second value.
        /// </summary>
        private bool SendPASHS_PRT(SerialPort stream, char port, int baudRate) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,PRT,{0},{1}\r\n", port, baudRate));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,PRT failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_MDP

        /// <summary>
        /// Writes 232 or 422 as the last field after the port char.
        /// </summary>
        private bool SendPASHS_MDP(SerialPort stream, char port, bool is232) {
            if (stream.IsOpen) {
                if (is232) {
                    stream.Write(String.Format("$PASHS,MDP,{0},232\r\n", port));
                }
                else {
                    stream.Write(String.Format("$PASHS,MDP,{0},422\r\n", port));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MDP failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_WFI

        /// <summary>
        /// Switches WFI with a fixed ON or OFF line.
        /// </summary>
        private bool SendPASHS_WFI(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,WFI,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,WFI,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,WFI failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// The $PASHQ,WFI,SCN form, used to read scan results.
        /// </summary>
        private bool SendPASHQ_WFI_SCN(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,WFI,SCN\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,WFI,SCN failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// The $PASHS,WFI,SCN form, used to start a scan.
        /// </summary>
        private bool SendPASHS_WFI_SCN(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,WFI,SCN\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,WFI,SCN failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// mode is written as an integer after WFI,PAR,MOD.
        /// </summary>
        private bool SendPASHS_WFI_MOD(SerialPort stream, int mode) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,WFI,PAR,MOD,{0}\r\n", mode));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,WFI,PAR,MOD failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_PWR

        /// <summary>
        /// Writes the fixed $PASHQ,PWR query.
        /// </summary>
        private bool SendPASHQ_PWR(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,PWR\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,PWR failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHS,PWR,OFF line.
        /// </summary>
        private bool SendPASHS_PWR_OFF(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,PWR,OFF\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,PWR,OFF failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_CTS

        /// <summary>
        /// The port char and ON or OFF follow CTS.
        /// </summary>
        private bool SendPASHS_CTS(SerialPort stream, char port, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write(String.Format("$PASHS,CTS,{0},ON\r\n", port));
                }
                else {
                    stream.Write(String.Format("$PASHS,CTS,{0},OFF\r\n", port));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,CTS failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_OUT_ALL

        /// <summary>
        /// Always writes OFF; there is no enable parameter.
        /// </summary>
        private bool SendPASHS_OUT_ALL(SerialPort stream, char port) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,OUT,ALL,{0},OFF\r\n", port));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,OUT,ALL,port,OFF failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_OUT

        /// <summary>
        /// Per-port ON or OFF, for example port 'C' with enable false gives $PASHS,OUT,C,OFF.
        /// </summary>
        private bool SendPASHS_OUT(SerialPort stream, char port, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write(string.Format("$PASHS,OUT,{0},ON\r\n", port));
                }
                else {
                    stream.Write(string.Format("$PASHS,OUT,{0},OFF\r\n", port));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,OUT,port,OFF failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_EXP

        /// <summary>
        /// Writes the fixed $PASHQ,TST,EXP query.
        /// </summary>
        private bool SendPASHQ_TST_EXP(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,TST,EXP\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,TST,EXP failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_TST_OTI

        /// <summary>
        /// Writes the fixed $PASHQ,TST,OTI query.
        /// </summary>
        private bool SendPASHQ_TST_OTI(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,TST,OTI\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,TST,OTI failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_FIL_DEL

        /// <summary>
        /// The double comma leaves the field between memory and file name empty.
        /// </summary>
        private bool SendPASHS_FIL_DEL(SerialPort stream, int memory, string fileName) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,FIL,DEL,{0},,{1}\r\n", memory, fileName));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,FIL,DEL failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_FIL_STS

        /// <summary>
        /// memory is the only field after FIL,STS.
        /// </summary>
        private bool SendPASHQ_FIL_STS(SerialPort stream, int memory) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHQ,FIL,STS,{0}\r\n", memory));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,FIL,STS failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_FIL_LST

        /// <summary>
        /// memory is the only field after FIL,LST.
        /// </summary>
        private bool SendPASHQ_FIL_LST(SerialPort stream, int memory) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHQ,FIL,LST,{0}\r\n", memory));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,FIL,LST failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_LOG_LST

        /// <summary>
        /// Writes the fixed $PASHQ,LOG,LST query.
        /// </summary>
        private bool SendPASHQ_LOG_LST(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,LOG,LST\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,LOG,LST failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_LOG_DEL

        /// <summary>
        /// index is the only field after LOG,DEL.
        /// </summary>
        private bool SendPASHS_LOG_DEL(SerialPort stream, int index) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,LOG,DEL,{0}\r\n", index));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,LOG,DEL failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_FIL_CUR

        /// <summary>
        /// Writes the fixed $PASHQ,FIL,CUR query.
        /// </summary>
        private bool SendPASHQ_FIL_CUR(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,FIL,CUR\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,FIL,CUR failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_FMT

        /// <summary>
        /// memory is the only field after FMT.
        /// </summary>
        private bool SendPASHS_FMT(SerialPort stream, int memory) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,FMT,{0}\r\n", memory));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,FMT failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_RDP_TYP

        /// <summary>
        /// Query with the fixed D field, matching the $PASHR,RDP,TYP,D, token RequestRadioType
        /// checks.
        /// </summary>
        private bool SendPASHQ_RDP_TYP(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,RDP,TYP,D\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,RDP,TYP,D failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_RDP_PAR

        /// <summary>
        /// Query with the fixed D field; no caller here reads its reply.
        /// </summary>
        private bool SendPASHQ_RDP_PAR(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,RDP,PAR,D\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,RDP,PAR,D failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_RDP_CHT

        /// <summary>
        /// Query with the fixed D field for the channel table.
        /// </summary>
        private bool SendPASHQ_RDP_CHT(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,RDP,CHT,D\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,RDP,CHT,D failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_RDP_LVL

        /// <summary>
        /// Query with the fixed D field for the reception level.
        /// </summary>
        private bool SendPASHQ_RDP_LVL(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,RDP,LVL,D\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,RDP,LVL,D failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_RDP

        /// <summary>
        /// ON or OFF for RDP, chosen by enable.
        /// </summary>
        private bool SendPASHS_RDP(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,RDP,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,RDP,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,RDP failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// radioType follows the fixed D field without any check.
        /// </summary>
        private bool SendPASHS_RDP_TYP(SerialPort stream, string radioType) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,RDP,TYP,D,{0}\r\n", radioType));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,RDP,TYP failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_TST_BOM

        /// <summary>
        /// Writes the fixed line with the value 12, used by RequestRadioServiceMode for non-BP4
        /// models.
        /// </summary>
        private bool SendPASHS_TST_BOM(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,TST,BOM,12\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,BOM,12 failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_RDP_CFG

        /// <summary>
        /// Writes the fixed $PASHS,RDP,CFG line used for BP4 models.
        /// </summary>
        private bool SendPASHS_RDP_CFG(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,RDP,CFG\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,RDP,CFG failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_NME

        /// <summary>
        /// Antenna 0 omits the antenna field, while a non-zero antenna is placed right after the
        /// sentence prefix. Disabling writes an OFF line. Enabling with period 0 writes a $PASHQ
        /// query, except for TTT, which gets an ON line without a period. Enabling with a non-zero
        /// period writes ON followed by that period, for example GGA, port A, period 1, antenna 0
        /// gives $PASHS,NME,GGA,A,ON,1.
        /// </summary>
        private bool SendPASHS_NME(SerialPort stream, string message, char port, int period, bool enable, int antenna) {
            if (stream.IsOpen) {
                if (!enable) {
                    if (antenna == 0) {
                        stream.Write(String.Format("$PASHS,NME,{0},{1},OFF\r\n", message, port));
                        stream.Write(String.Format("$PASHS,NME,{0},{1},OFF\r\n", message, port));
                    }
                    else {
                        stream.Write(String.Format("$PASHS,{0},NME,{1},{2},OFF\r\n", antenna, message, port));
                    }
                }
                else {
                    if (period == 0) {
                        if (message == "TTT") {
                            stream.Write(String.Format("$PASHS,NME,{0},{1},ON\r\n", message, port));
                        }
                        else {
                            if (antenna == 0) {
                                stream.Write(String.Format("$PASHQ,{0}\r\n", message));
                            }
                            else {
                                stream.Write(String.Format("$PASHQ,{0},{1}\r\n", antenna, message));
                            }
                        }
                    }
                    else {
                        if (antenna == 0) {
                            stream.Write(String.Format("$PASHS,NME,{0},{1},ON,{2}\r\n", message, port, period));
                        }
                        else {
                            stream.Write(String.Format("$PASHS,{0},NME,{1},{2},ON,{3}\r\n", antenna, message, port, period));
                        }
                    }
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,NME failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_ATM

        /// <summary>
        /// enable true adds a fixed 1 after ON; OFF has no trailing field.
        /// </summary>
        private bool SendPASHS_ATM(SerialPort stream, string message, char port, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write(String.Format("$PASHS,ATM,{0},{1},ON,1\r\n", message, port));
                }
                else {
                    stream.Write(String.Format("$PASHS,ATM,{0},{1},OFF\r\n", message, port));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ATM failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_MEM

        /// <summary>
        /// memory is the only field after MEM.
        /// </summary>
        private bool SendPASHS_MEM(SerialPort stream, int memory) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,MEM,{0}\r\n", memory));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MEM failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_REC

        /// <summary>
        /// The state char is written as the only field after REC.
        /// </summary>
        private bool SendPASHS_REC(SerialPort stream, char state) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,REC,{0}\r\n", state));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,REC failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_UPL_PAR

        /// <summary>
        /// An empty upgradeFileName omits the file field. A null name is not equal to "", and
        /// String.Format writes null as empty, so it gives $PASHS,UPL,UPG, with a trailing comma.
        /// </summary>
        private bool SendPASHS_UPL_UPG(SerialPort stream, string upgradeFileName) {
            if (stream.IsOpen) {
                if (upgradeFileName == "") {
                    stream.Write("$PASHS,UPL,UPG\r\n");
                }
                else {
                    stream.Write(String.Format("$PASHS,UPL,UPG,{0}\r\n", upgradeFileName));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,UPL,UPG failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHS,UPL,PAR,MOD,0 line.
        /// </summary>
        private bool SendPASHS_UPL_PAR(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,UPL,PAR,MOD,0\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,UPL,PAR,MOD failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_ALR

        /// <summary>
        /// level is the only field after ALR.
        /// </summary>
        private bool SendPASHQ_ALR(SerialPort stream, int level) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHQ,ALR,{0}\r\n", level));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,ALR failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHS,ALR,ACK line.
        /// </summary>
        private bool SendPASHS_ALR_ACK(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,ALR,ACK\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ALR,ACK failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_MDM

        /// <summary>
        /// Each value is inserted as given between its label, with no quoting. A value that holds a
        /// comma would therefore add a field and shift the rest.
        /// </summary>
        private bool SendPASHS_MDM_PAR(SerialPort stream, int net, string apn, string pin, string login, string password) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,MDM,PAR,NET,{0},APN,{1},PIN,{2},LGN,{3},PWD,{4}\r\n",
                                                            net,
                                                            apn,
                                                            pin,
                                                            login,
                                                            password
                                        )
                            );
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MDM,PAR failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Overload that writes only the NET label and its value.
        /// </summary>
        private bool SendPASHS_MDM_PAR(SerialPort stream, int net) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,MDM,PAR,NET,{0}\r\n", net));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MDM,PAR,NET failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_MDM_ANT

        /// <summary>
        /// antInternal true writes INT and false writes EXT.
        /// </summary>
        private bool SendPASHS_MDM_PAR_ANT(SerialPort stream, bool antInternal) {
            if (stream.IsOpen) {
                if (antInternal) {
                    stream.Write("$PASHS,MDM,PAR,ANT,INT\r\n");
                }
                else {
                    stream.Write("$PASHS,MDM,PAR,ANT,EXT\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MDM,PAR,ANT failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_MDM

        /// <summary>
        /// ON or OFF for MDM, chosen by enable.
        /// </summary>
        private bool SendPASHS_MDM(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,MDM,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,MDM,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,MDM failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_MDM

        /// <summary>
        /// Writes the fixed $PASHQ,MDM query.
        /// </summary>
        private bool SendPASHQ_MDM(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,MDM\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,MDM failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHQ,MDM,STS query.
        /// </summary>
        private bool SendPASHQ_MDM_STS(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,MDM,STS\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,MDM,STS failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_DBG

        /// <summary>
        /// ON or OFF for DBG,MDM, chosen by enable.
        /// </summary>
        private bool SendPASHS_DBG_MDM(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,DBG,MDM,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,DBG,MDM,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,DBG,MDM failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHS,DBG,MDM,STOP line.
        /// </summary>
        private bool SendPASHS_DBG_MDM_STOP(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,DBG,MDM,STOP\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,DBG,MDM,STOP failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_MDM

        /// <summary>
        /// ON or OFF for TST,MDM,DIV, chosen by enable.
        /// </summary>
        private bool SendPASHS_MDM_DIV(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,TST,MDM,DIV,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,TST,MDM,DIV,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,MDM,DIV failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_TST_HID

        /// <summary>
        /// Writes the fixed $PASHQ,TST,HID query.
        /// </summary>
        private bool SendPASHQ_TST_HID(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,TST,HID\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,TST,HID failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_TST_MDM

        /// <summary>
        /// Writes the fixed $PASHQ,TST,MDM,VER query.
        /// </summary>
        private bool SendPASHQ_TST_MDM_VER(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,TST,MDM,VER\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,TST,MDM,VER failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_BTH

        /// <summary>
        /// ON or OFF for BTH, chosen by enable.
        /// </summary>
        private bool SendPASHS_BTH(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,BTH,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,BTH,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,BTH failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes command exactly as passed and adds no terminator, which is why the callers put
        /// \r\n in their strings.
        /// </summary>
        private bool SendCommand(SerialPort stream, string command) {
            if (stream.IsOpen) {
                stream.Write(command);
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine(String.Format("Send command {0} failed. COM is closed.", command));
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_TST_CHG

        /// <summary>
        /// SP80 models get CHG,ON or CHG,OFF and testEnable is ignored. Other models get ON,ON or
        /// OFF,ON when testEnable is true, and CHG,,OFF with an empty first field when it is false,
        /// in which case enable has no effect.
        /// </summary>
        private bool SendPASHS_TST_CHG(SerialPort stream, bool enable, bool testEnable) {
            if (stream.IsOpen) {
                if (Receiver.IsReceiverTypeSP80(Communication.MyDetectingSettings.ModelName)) {
                    if (enable) {
                        stream.Write("$PASHS,TST,CHG,ON\r\n");
                    }
                    else {
                        stream.Write("$PASHS,TST,CHG,OFF\r\n");
                    }
                }
                else {
                    if (testEnable) {
                        if (enable) {
                            stream.Write("$PASHS,TST,CHG,ON,ON\r\n");
                        }
                        else {
                            stream.Write("$PASHS,TST,CHG,OFF,ON\r\n");
                        }
                    }
                    else {
                        stream.Write("$PASHS,TST,CHG,,OFF\r\n");
                    }
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,CHG failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_RST

        /// <summary>
        /// Writes the fixed $PASHS,RST line.
        /// </summary>
        private bool SendPASHS_RST(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,RST\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,RST failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_CONFIG_DEL

        /// <summary>
        /// Writes the fixed $PASHS,TST,CONFIG,DEL line.
        /// </summary>
        private bool SendPASHS_CONFIG_DEL(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,TST,CONFIG,DEL\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,CONFIG,DEL failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_OPTION

        /// <summary>
        /// identifier and unlockCode follow OPTION in that order.
        /// </summary>
        private bool SendPASHS_OPTION(SerialPort stream, string identifier, string unlockCode) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,OPTION,{0},{1}\r\n", identifier, unlockCode));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,OPTION failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// unlockCode is the only field after OPT,CHK.
        /// </summary>
        private bool SendPASHQ_OPT_CHK(SerialPort stream, string unlockCode) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHQ,OPT,CHK,{0}\r\n", unlockCode));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,OPT,CHK failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_ATH

        /// <summary>
        /// Writes the fixed $PASHQ,ATH query.
        /// </summary>
        private bool SendPASHQ_ATH(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,ATH\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,ATH failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_LCK

        /// <summary>
        /// Writes the fixed $PASHQ,LCK query.
        /// </summary>
        private bool SendPASHQ_LCK(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,LCK\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,LCK failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_VLP

        /// <summary>
        /// Writes the fixed $PASHQ,VLP query.
        /// </summary>
        private bool SendPASHQ_VLP(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,VLP\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,VLP failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_INI

        /// <summary>
        /// value is the only field after INI.
        /// </summary>
        private bool SendPASHS_INI(SerialPort stream, int value) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,INI,{0}\r\n", value));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,INI. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_GLB

        /// <summary>
        /// ON or OFF for GLB, chosen by enable.
        /// </summary>
        private bool SendPASHS_GLB(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,GLB,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,GLB,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,GLB failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// ON or OFF as the last field of LBN,USE,RTX.
        /// </summary>
        private bool SendPASHS_LBN_USE_RTX(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,LBN,USE,RTX,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,LBN,USE,RTX,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,LBN,USE,RTX failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_TST_MFI

        /// <summary>
        /// Writes the fixed $PASHQ,TST,MFI query.
        /// </summary>
        private bool SendPASHQ_TST_MFI(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,TST,MFI\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,TST,MFI failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_CPD_MOD

        /// <summary>
        /// Writes the fixed $PASHQ,CPD,MOD query.
        /// </summary>
        private bool SendPASHQ_CPD_MOD(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,CPD,MOD\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,CPD,MOD failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_LCK_MOD_OFF

        /// <summary>
        /// password is the last field after LCK,MOD,OFF.
        /// </summary>
        private bool SendPASHS_LCK_MOD_OFF(SerialPort stream, string password) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,LCK,MOD,OFF,{0}\r\n", password));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,LCK,MOD,OFF, failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_ATH_OFF

        /// <summary>
        /// password is the last field after ATH,OFF.
        /// </summary>
        private bool SendPASHS_ATH_OFF(SerialPort stream, string password) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,ATH,OFF,{0}\r\n", password));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ATH,OFF, failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_ETH

        /// <summary>
        /// ON or OFF for ETH, chosen by enable.
        /// </summary>
        private bool SendPASHS_ETH(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,ETH,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,ETH,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ETH failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// address is written after ETH,PAR,ADD as given.
        /// </summary>
        private bool SendPASHS_ETH_ADD(SerialPort stream, string address) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,ETH,PAR,ADD,{0}\r\n", address));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ETH,PAR,ADD failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns enable into 1 or 0 for the DHP field.
        /// </summary>
        private bool SendPASHS_ETH_DHCP(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,ETH,PAR,DHP,{0}\r\n", Convert.ToInt32(enable)));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,ETH,PAR,DHP failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_SNS

        /// <summary>
        /// DUO carries sensorIndex; SOL has no further field.
        /// </summary>
        private bool SendPASHS_SNS(SerialPort stream, bool isDUO, int sensorIndex) {
            if (stream.IsOpen) {
                if (isDUO) {
                    stream.Write(String.Format("$PASHS,SNS,DUO,{0}\r\n", sensorIndex));
                }
                else {
                    stream.Write(String.Format("$PASHS,SNS,SOL\r\n"));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,SNS failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_PPS

        /// <summary>
        /// The period is formatted as the first field. Period 0 gives $PASHS,PPS,0,0,R and any
        /// other period adds TST, for example $PASHS,PPS,1,0,R,TST.
        /// </summary>
        private bool SendPASHS_PPS_PTT(SerialPort stream, int period) {
            if (stream.IsOpen) {
                if (period == 0) {
                    stream.Write(String.Format("$PASHS,PPS,{0},0,R\r\n", period));
                }
                else {
                    stream.Write(String.Format("$PASHS,PPS,{0},0,R,TST\r\n", period));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,PPS failed (PTT). COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// The period value itself is not written; it only chooses between PHE,R for 0 and
        /// PHE,R,TST otherwise, mirroring the PPS line sent first.
        /// </summary>
        private bool SendPASHS_PPS_TTT(SerialPort stream, int period) {
            if (stream.IsOpen) {
                if (period == 0) {
                    stream.Write("$PASHS,PHE,R\r\n");
                }
                else {
                    stream.Write("$PASHS,PHE,R,TST\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,PPS failed (TTT). COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHQ_AST

        /// <summary>
        /// Writes the fixed $PASHQ,AST query.
        /// </summary>
        private bool SendPASHQ_AST(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,AST\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,AST failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_ENH

        /// <summary>
        /// Writes the fixed $PASHQ,GLB query.
        /// </summary>
        private bool SendPASHQ_GLB(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,GLB\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,GLB failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHQ,ETH query.
        /// </summary>
        private bool SendPASHQ_ETH(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,ETH\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,ETH failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_BCN

        /// <summary>
        /// ON or OFF for BCN, chosen by enable.
        /// </summary>
        private bool SendPASHS_BCN(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,BCN,ON\r\n");
                }
                else {
                    stream.Write("$PASHS,BCN,OFF\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,BCN failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Only mode MAN writes FRQ and BRT. The frequency uses the invariant culture, so 300.5 is
        /// written with a dot even where the local culture uses a comma. The comparison is
        /// case-sensitive, so "man" takes the short form.
        /// </summary>
        private bool SendPASHS_BCN_PAR(SerialPort stream, string mode, double frequency = 0, int bitrate = 0) {
            if (stream.IsOpen) {
                if (mode == "MAN") {
                    stream.Write(String.Format("$PASHS,BCN,PAR,MOD,{0},FRQ,{1},BRT,{2}\r\n", mode, frequency.ToString(CultureInfo.InvariantCulture), bitrate));
                }
                else {
                    stream.Write(String.Format("$PASHS,BCN,PAR,MOD,{0}\r\n", mode));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,BCN,MOD failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHQ,BCN query.
        /// </summary>
        private bool SendPASHQ_BCN(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,BCN\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,BCN failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_MSS

        /// <summary>
        /// Writes the fixed $PASHQ,MSS query.
        /// </summary>
        private bool SendPASHQ_MSS(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,MSS\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,MSS failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHQ_GGA

        /// <summary>
        /// Writes the fixed $PASHQ,GGA query.
        /// </summary>
        private bool SendPASHQ_GGA(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,GGA\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,GGA failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_TST_SSN

        /// <summary>
        /// isProduct adds a trailing 1 field after the serial number; otherwise the line ends with
        /// the serial number.
        /// </summary>
        private bool SendPASHS_TST_SSN(SerialPort stream, string password1, string password2, string serialNumber, bool isProduct) {
            if (stream.IsOpen) {
                if (isProduct) {
                    stream.Write(String.Format("$PASHS,TST,SSN,{0},{1},{2},1\r\n", password1, password2, serialNumber));
                }
                else {
                    stream.Write(String.Format("$PASHS,TST,SSN,{0},{1},{2}\r\n", password1, password2, serialNumber));
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,SSN failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_DBG

        /// <summary>
        /// The part number is written as the only field after DBG,PART.
        /// </summary>
        private bool SendPASHS_DBG_PART(SerialPort stream, string parNumber) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,DBG,PART,{0}\r\n", parNumber));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,DBG,PART failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_DFC

        /// <summary>
        /// memory then fileName follow DFC,SET.
        /// </summary>
        private bool SendPASHS_DFC_SET(SerialPort stream, int memory, string fileName) {
            if (stream.IsOpen) {
                stream.Write(String.Format("$PASHS,DFC,SET,{0},{1}\r\n", memory, fileName));
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,DFC,SET failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHQ,DFC query.
        /// </summary>
        private bool SendPASHQ_DFC(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,DFC\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,DFC failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes the fixed $PASHS,DFC,DEL line.
        /// </summary>
        private bool SendPASHS_DFC_DEL(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,DFC,DEL\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,DFC,DEL failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #region SEND_PASHS_SCL

        /// <summary>
        /// Writes the fixed $PASHQ,SCL query.
        /// </summary>
        private bool SendPASHQ_SCL(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHQ,SCL\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHQ,SCL failed. COM is closed.");
                return (false);
            }
        }

        #endregion

        #region SEND_PASHS_BTH_PRM
        /// <summary>
        /// Writes the fixed $PASHS,BTH,PRM line.
        /// </summary>
        private bool SendPASHS_BTH_PRM(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,BTH,PRM\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,BTH,PRM failed. COM is closed.");
                return (false);
            }
        }

        #endregion
        #region CHEK_MODEM

        /// <summary>
        /// enable chooses between two fixed modem command lines that differ only in one quoted
        /// field, "1" for true and "0" for false. The embedded quotes are escaped for C#, so the
        /// receiver sees them literally.
        /// </summary>
        private bool SendPASHS_TST_MDM_XMIT(SerialPort stream, bool enable) {
            if (stream.IsOpen) {
                if (enable) {
                    stream.Write("$PASHS,TST,MDM,CMD,\"AT^SCFG=\"MEopMode/CT\",\"1\",\"\",\"1\",\"21450\"\"\r\n");
                }
                else {
                    stream.Write("$PASHS,TST,MDM,CMD,\"AT^SCFG=\"MEopMode/CT\",\"0\",\"\",\"1\",\"21450\"\"\r\n");
                }
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,MDM XMIT failed. COM is closed.");
                return (false);
            }
        }

        /// <summary>
        /// Writes one fixed modem command line with its quotes sent literally; it takes no
        /// arguments beyond the port.
        /// </summary>
        private bool SendPASHS_TST_MDM_RCV(SerialPort stream) {
            if (stream.IsOpen) {
                stream.Write("$PASHS,TST,MDM,CMD,\"AT^SCFG=\"MEopMode/CR\",2,\"20510\",\"\",\"3\",\"0\"\"\r\n");
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return (true);
            }
            else {
                Debug.WriteLine("Send $PASHS,TST,MDM RCV failed. COM is closed.");
                return (false);
            }
        }
        #endregion

        #endregion
    }
}

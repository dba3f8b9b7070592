/*
 * Sends single binary commands to a receiver over a serial port and turns its replies into results
 * and identity fields. Each public request method first calls a private Send builder. The builder
 * frames a packet as start byte 2, a zero, a type byte, a length byte, the payload, a checksum and
 * end byte 3, and writes it only when the port is open, clearing myErrorMessage and myAnswerLength
 * and marking myCommandStatus as Sent. The inherited GetAnswer is then called. Once it succeeds,
 * the method either checks fixed bytes of myAnswer or parses the reply as semicolon- and
 * comma-separated text. Parsed product name, serial, part number, versions, dates, port and baud
 * rate stay in fields across calls and are read back through the properties.
 */
using System;
using SerialPortCrossPlatform;

namespace CommonLoader
{
    public partial class CommandsDCOL : Commands
    {
        /// <summary>
        /// Filled from the PRODUCT field of a text reply by RequestBreakRet or
        /// RequestHardwareBreakRet; empty until one of them parses such a field.
        /// </summary>
        public string MyProductName
        {
            get => myProductName;
            set => myProductName = value;
        }
        public string MySerialNumber
        {
            get { return mySerialNumber; }
            set { mySerialNumber = value; }
        }
        public string MyPartNumber
        {
            get { return myPartNumber; }
            set { myPartNumber = value; }
        }
        /// <summary>
        /// Set by RequestSPARKBreakRets from the token after VERSION in the first reply; when the
        /// date that follows cannot be parsed, that date text is appended in parentheses.
        /// </summary>
        public string MyVersionMSLFW
        {
            get { return myVersionMSLFW; }
            set { myVersionMSLFW = value; }
        }
        /// <summary>
        /// Built by RequestBreakRet or RequestHardwareBreakRet as "ref.version" or just "version",
        /// or by the second query of RequestSPARKBreakRets as "refbversion" or a single token.
        /// </summary>
        public string MyVersionBDFW
        {
            get { return myVersionBDFW; }
            set { myVersionBDFW = value; }
        }
        /// <summary>
        /// Only ever set to true by RequestSPARKBreakRets; in the shown code only the constructor
        /// and this setter put it back to false, so it survives from one call to the next.
        /// </summary>
        public bool MyInMonitorMode
        {
            get { return myInMonitorMode; }
            set { myInMonitorMode = value; }
        }
        public DateTime MyDateMSLFirmware
        {
            get { return myDateMSLFirmware; }
            set { myDateMSLFirmware = value; }
        }
        public DateTime MyDateBDFirmware
        {
            get { return myDateBDFirmware; }
            set { myDateBDFirmware = value; }
        }
        /// <summary>
        /// MyBaudRate and My0BasedPortID are filled only by RequestHardwareBreakRet from its PORT
        /// field and stay 0 until then.
        /// </summary>
        public int MyBaudRate
        {
            get { return myBaudRate; }
            set { myBaudRate = value; }
        }
        public byte My0BasedPortID
        {
            get { return my0BasedPortID; }
            set { my0BasedPortID = value; }
        }

        private string myProductName = "";
        private string mySerialNumber = "";
        private string myPartNumber = "";
        private string myVersionMSLFW = "";
        private string myVersionBDFW = "";
        private bool myInMonitorMode = false;
        /// <summary>
        /// new DateTime() is January 1 of year 1, the value both dates keep until a reply date
        /// parses.
        /// </summary>
        private DateTime myDateMSLFirmware = new DateTime();
        private DateTime myDateBDFirmware = new DateTime();
        private int myBaudRate = 0;
        private byte my0BasedPortID = 0;

        /// <summary>
        /// Sets the monitor flag and the BD version to the same values the field initializers
        /// already give.
        /// </summary>
        public CommandsDCOL()
        {
            myInMonitorMode = false;
            myVersionBDFW = "";
        }

        /*
         * Method used for 
         * - autobaud 
         * - autodetection of message type
         * - check if the Receiver is present
         * - get the radio class
         */
        public bool CheckIfSparkConnected(SerialPort serialPort, ref Receiver.ProductTypesEnum productTypes, bool isCancel)
        {
            // A false result here means the port was closed; nothing was written and productTypes
            // is left as the caller passed it.
            if (false == SendGETID(serialPort))
            {
                return false;
            }
            // Wait 2seconds for twice GETID request to Spark (for autobaud20)
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                // GetAnswer reporting failure ends the check without touching productTypes.
                return false;
            }
            // Check Product ID validity
            // BUG SPARK-150 - SPK PN MM300 : fix invalid Product ID (00 30 4D 4D and 30 30 30 4D)
            if ((myAnswer[6] != (byte)'P') && (myAnswer[7] != (byte)'r') &&
                (myAnswer[8] != (byte)'o') && (myAnswer[9] != (byte)'M') &&
                (myAnswer[10] != (byte)'a') && (myAnswer[11] != (byte)'r') &&
                (myAnswer[12] != (byte)'k') && (myAnswer[13] != (byte)'7') &&
                (myAnswer[14] != (byte)'0') && (myAnswer[15] != (byte)'0') &&
                (
                    (myAnswer[6] != (byte)'M') && (myAnswer[7] != (byte)'M') &&
                    (myAnswer[8] != (byte)'3') && (myAnswer[9] != (byte)'0') && (myAnswer[10] != (byte)'0')))
            {
                // A rejected ID overwrites the caller's productTypes with NONE before false is
                // returned.
                productTypes = Receiver.ProductTypesEnum.NONE;
                return false;
            }
            // Bytes 6 onward of the reply hold the product ID; the five-character MM300 pattern is
            // tested before the ten-character pattern that selects PM700.
            if ((myAnswer[6] == (byte)'M') && (myAnswer[7] == (byte)'M') && (myAnswer[8] == (byte)'3') && (myAnswer[9] == (byte)'0') && (myAnswer[10] == (byte)'0'))
            {
                productTypes = Receiver.ProductTypesEnum.MM300;
            }
            else if ((myAnswer[6] == (byte)'P') && (myAnswer[7] == (byte)'r') && (myAnswer[8] == (byte)'o') && (myAnswer[9] == (byte)'M') && (myAnswer[10] == (byte)'a') && (myAnswer[11] == (byte)'r') && (myAnswer[12] == (byte)'k') && (myAnswer[13] == (byte)'7') && (myAnswer[14] == (byte)'0') && (myAnswer[15] == (byte)'0'))
            {
                productTypes = Receiver.ProductTypesEnum.PM700;
            }

            // When the ID passes the check but matches neither pattern, productTypes keeps the
            // caller's value and the method still returns true.
            return true;
        }

        /*
         * Method used for 
         * - autobaud as an emergency way out when autobaud14 or autobaud20 do not work
         * - autodetection of message type
         * - check if the Receiver is present
         */
        public CommandResultsEnum RequestReset(SerialPort serialPort, bool isCancel)
        {
            // Returns SendFailed only when the port is closed, NoAnswer when GetAnswer fails, and
            // BadAnswer unless the reply's first byte is 6. SwitchOFFLeds and RequestStopAllOutput
            // follow the same pattern.
            if (false == SendReset(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (myAnswer[0] != 6)
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Accepts only a reply whose first six bytes are 2, 0, 0x99, 9, 10, 0xB3. That is the
        /// request's header with length 9 and a sub-type one above the 0xB2 sent by
        /// SendGETAUTOTEST; bytes after the sixth are not read here.
        /// </summary>
        public CommandResultsEnum RequestAutoTest(SerialPort serialPort, bool isCancel)
        {
            if (false == SendGETAUTOTEST(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (false == (
                           (myAnswer[0] == 0x02) &&
                           (myAnswer[1] == 0x00) &&
                           (myAnswer[2] == 0x99) &&
                           (myAnswer[3] == 0x09) &&
                           (myAnswer[4] == 0x0A) &&
                           (myAnswer[5] == 0xB3)
                      ))
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Same check as RequestAutoTest, but the expected length byte is 8 and the sub-type is
        /// 0xAB, one above the 0xAA sent by SendGETPOWERTEMP.
        /// </summary>
        public CommandResultsEnum RequestPowerTemp(SerialPort serialPort, bool isCancel)
        {
            if (false == SendGETPOWERTEMP(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (false == (
                           (myAnswer[0] == 0x02) &&
                           (myAnswer[1] == 0x00) &&
                           (myAnswer[2] == 0x99) &&
                           (myAnswer[3] == 0x08) &&
                           (myAnswer[4] == 0x0A) &&
                           (myAnswer[5] == 0xAB)
                      ))
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }


        public CommandResultsEnum SwitchOFFLeds(SerialPort serialPort, bool isCancel)
        {
            if (false == SendSwitchOFFLeds(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (myAnswer[0] != 6)
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        // Method required to update & operate only on the boot delayed release
        public CommandResultsEnum RequestBreakRet(SerialPort serialPort, bool isCancel)
        {
            // A false send means the port was closed; no identity field has been changed at that
            // point.
            if (false == SendBREAKRET(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            // Wait 1second
            if (false == GetAnswer(isCancel, 20, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            //Filling MyProductName and MyVersionBD
            String myUnicodeAnswer = System.Text.Encoding.UTF8.GetString(myAnswer);
            // The reply is read as key,value fields separated by semicolons, e.g.
            // "PRODUCT,X;VERSION,08;REFVER,3;SERIAL,123;PN,AB 12-c#".
            string[] substring = { ";" };
            string[] productName = myUnicodeAnswer.Split(substring, StringSplitOptions.None);
            string myVersion = "";
            string myRefVersion = "";
            // PRODUCT is matched as a substring and the other keys exactly, so a repeated key
            // overwrites the earlier value. A field whose key matches nothing, such as an empty
            // piece after the last semicolon, only has name[0] read and is skipped; a matched key
            // with no comma makes name[1] throw.
            foreach (string s in productName)
            {
                string[] substring2 = { "," };
                string[] name = s.Split(substring2, StringSplitOptions.None);
                if (name[0].Contains("PRODUCT"))
                {
                    myProductName = name[1];
                }
                else if (name[0] == "VERSION")
                {
                    myVersion = name[1];
                }
                else if (name[0] == "REFVER")
                {
                    myRefVersion = name[1];
                }
                else if (name[0] == "SERIAL")
                {
                    mySerialNumber = name[1];
                }
                else if (name[0] == "PN")
                {
                    // Remove non alpha-numeric char
                    char[] arr = name[1].ToCharArray();
                    // arr_txt has the input's length, so copying kept characters can never run
                    // past it. Unused slots stay '\0' and are stripped by the Replace below; e.g.
                    // "AB 12-c#" keeps A, B, 1, 2, -, c and gives "AB12-c".
                    char[] arr_txt = new char[arr.Length];
                    int nb = 0;
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (((arr[i] >= '0') && (arr[i] <= '9')) ||
                            ((arr[i] >= 'a') && (arr[i] <= 'z')) ||
                            ((arr[i] >= 'A') && (arr[i] <= 'Z')) ||
                            (arr[i] == '-'))
                        {
                            arr_txt[nb] = arr[i];
                            nb++;
                        }
                    }
                    myPartNumber = (new string(arr_txt)).Replace("\0", string.Empty);
                }
            }
            // If version is empty we are dealing with a Packet Spark 3LM version 3.08
            // The "Fake Boot" (ie the reset without power-off) upgrade resulted in invalid version response, hence this method to correct it
            if (myRefVersion == "")
            {
                // With REFVER "3" and VERSION "08" the result is "3.08"; with no REFVER field it
                // is the VERSION value alone, or empty if that field was missing too. OK is
                // returned whatever keys were found.
                myVersionBDFW = myVersion;
            }
            else
            {
                myVersionBDFW = $"{myRefVersion}.{myVersion}";
            }
            return CommandResultsEnum.OK;
        }

        // Method required to update & operate only on the boot delayed release
        public CommandResultsEnum RequestHardwareBreakRet(SerialPort serialPort, bool isCancel)
        {
            // Parses its reply like RequestBreakRet, with one more key, PORT, that fills the port
            // ID and baud rate.
            if (false == SendHardBREAKRET(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            // Wait 1second
            if (false == GetAnswer(isCancel, 20, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            //Filling MyProductName and MyVersionBD
            String myUnicodeAnswer = System.Text.Encoding.UTF8.GetString(myAnswer);
            string[] substring = { ";" };
            string[] productName = myUnicodeAnswer.Split(substring, StringSplitOptions.None);
            string myVersion = "";
            string myRefVersion = "";
            foreach (string s in productName)
            {
                string[] substring2 = { "," };
                string[] name = s.Split(substring2, StringSplitOptions.None);
                if (name[0].Contains("PRODUCT"))
                {
                    myProductName = name[1];
                }
                else if (name[0] == "PORT")
                {
                    // PORT carries the port ID and then the baud rate, e.g. "PORT,1,115200" gives
                    // port 1 and baud 115200. An empty value keeps the previous field. A missing
                    // third value makes name[2] throw, and Convert throws on non-numeric text or a
                    // port above 255.
                    if (name[1] != "")
                    {
                        my0BasedPortID = Convert.ToByte(name[1]);
                    }
                    if (name[2] != "")
                    {
                        myBaudRate = Convert.ToInt32(name[2]);
                    }
                }
                else if (name[0] == "VERSION")
                {
                    myVersion = name[1];
                }
                else if (name[0] == "REFVER")
                {
                    myRefVersion = name[1];
                }
                else if (name[0] == "SERIAL")
                {
                    mySerialNumber = name[1];
                }
                else if (name[0] == "PN")
                {
                    // Remove non alpha-numeric char
                    char[] arr = name[1].ToCharArray();
                    char[] arr_txt = new char[arr.Length];
                    int nb = 0;
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (((arr[i] >= '0') && (arr[i] <= '9')) ||
    ((arr[i] >= 'a') && (arr[i] <= 'z')) ||
    ((arr[i] >= 'A') && (arr[i] <= 'Z')) ||
                            (arr[i] == '-'))
                        {
                            arr_txt[nb] = arr[i];
                            nb++;
                        }
                    }
                    // Same part-number filter as in RequestBreakRet: digits, ASCII letters and '-'
                    // are kept, and the trailing '\0' slots are removed.
                    myPartNumber = (new string(arr_txt)).Replace("\0", string.Empty);
                }
            }
            // If version is empty we are dealing with a Packet Spark 3LM version 3.08
            // The "Fake Boot" (ie the reset without power-off) upgrade resulted in invalid version response, hence this method to correct it
            if (myRefVersion == "")
            {
                // Same rule as RequestBreakRet: "ref.version" when REFVER is present, otherwise
                // the VERSION value alone.
                myVersionBDFW = myVersion;
            }
            else
            {
                myVersionBDFW = $"{myRefVersion}.{myVersion}";
            }
            return CommandResultsEnum.OK;
        }

        /* 
         * Method required to update & operate only on the boot delayed release
         * Method used to get the RxMode before all other operations
         * Method used to get the FW version in monitor mode
        */
        public CommandResultsEnum RequestSPARKBreakRets(SerialPort serialPort, bool isCancel)
        {
            // Runs two queries in order: the break-return query for the main firmware, then,
            // unless monitor mode is detected, the BD query. Fields are only ever assigned here,
            // never cleared, so values from earlier calls can remain.
            if (false == SendBREAKRET(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            // Wait 2seconds
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            //Filling MyProductName and MyVersionMSLFW in xdl firmware and / or monitor mode
            String myUnicodeAnswer = System.Text.Encoding.UTF8.GetString(myAnswer);
            // Splitting on both separators flattens keys and values into one token list, so each
            // value is found by its position after a key. For example, "PRODUCT,ABC
            // MONITOR;VERSION,1.2,07/15/21;SERIAL,99" gives PRODUCT, ABC MONITOR, VERSION, 1.2,
            // 07/15/21, SERIAL, 99.
            string[] substring = { ";", "," };
            string[] productName = myUnicodeAnswer.Split(substring, StringSplitOptions.None);
            int step = 0;
            foreach (string s in productName)
            {
                // Only the token right after the first PRODUCT token is checked for MONITOR, and
                // the loop stops there either way.
                if ((step == 0) && (s.Contains("PRODUCT")))
                {
                    step = 1;
                }
                else if (step == 1)
                {
                    if (s.Contains("MONITOR"))
                    {
                        myInMonitorMode = true;
                    }
                    break;
                }
            }
            DateTime myFirmwareDate = new DateTime();
            step = 0;
            // The steps are: a VERSION token, then the version value, then a date, then any tokens
            // up to one containing SERIAL, then the serial. The VERSION test is not gated by step,
            // so any later token containing VERSION restarts at step 1.
            foreach (string s in productName)
            {
                if (s.Contains("VERSION"))
                {
                    step = 1;
                }
                else if (step == 1)
                {
                    myVersionMSLFW = s;
                    step = 2;
                }
                else if (step == 2)
                {
                    try
                    {
                        // The date is read as MM/DD/YY with the year taken from index 6 on, so
                        // "07/15/21" gives 15 July 2021. Any format or range error goes to the
                        // catch.
                        myFirmwareDate = new DateTime(Convert.ToInt32(s.Substring(6)) + 2000, Convert.ToInt32(s.Substring(0, 2)), Convert.ToInt32(s.Substring(3, 2)));
                        myDateMSLFirmware = myFirmwareDate;
                    }
                    catch
                    {
                        // On a bad date myDateMSLFirmware keeps its previous value and the raw
                        // text is kept with the version. For example, "7/5/21" has nothing at
                        // index 6, so the version becomes "1.2 (7/5/21)".
                        myVersionMSLFW = myVersionMSLFW + " (" + s + ")";
                    }
                    step = 3;
                }
                else if (step == 3)
                {
                    if (s.Contains("SERIAL"))
                    {
                        step = 4;
                    }
                }
                else if (step == 4)
                {
                    mySerialNumber = s;
                    break;
                }
            }
            // This returns SendFailed when no version came back, not because a write failed. The
            // field keeps any version from an earlier call, so a repeated call can pass this test.
            if (myVersionMSLFW.Length == 0)
            {
                return CommandResultsEnum.SendFailed;
            }
            // In monitor mode the BD query is skipped, and the BD version and date keep whatever
            // values they already had.
            if (myInMonitorMode)
            {
                return CommandResultsEnum.OK;
            }
            // If in xdl firmware we need to get the BD version
            if (false == SendBDBREAKRET(serialPort))
            {
                return CommandResultsEnum.SendFailed;
            }
            // Wait 2seconds
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            //Filling MyVersionBDFW in xdl firmware mode
            myUnicodeAnswer = System.Text.Encoding.UTF8.GetString(myAnswer);
            substring = new string[] { ";", ","};
            productName = myUnicodeAnswer.Split(substring, StringSplitOptions.None);
            step = 0;
            string tmpRefVersion = "";
            // MONITOR anywhere sets the flag. After VERSION, the next token is the BD version
            // itself in monitor mode, otherwise it is kept in tmpRefVersion. A date follows, and
            // then EXPIRED, REFVER or CORE_VER decide the final string.
            foreach (string s in productName)
            {
                if (s.Contains("MONITOR"))
                {
                    myInMonitorMode = true;
                }
                else if (s.Contains("VERSION"))
                {
                    step = 1;
                }
                else if (step == 1)
                {
                    // With the Input/Output FW the version line is missing
                    if (myInMonitorMode)
                    {
                        myVersionBDFW = s;
                        break;
                    }
                    tmpRefVersion = s;
                    step = 2;
                }
                else if (step == 2)
                {
                    try
                    {
                        // Month and day may each have one or two digits, told apart by where the
                        // slashes fall. "12/05/21" and "12/5/21" both give 5 December 2021,
                        // "3/15/21" gives 15 March, and "3/5/21" gives 5 March; the year is the
                        // text after the second slash plus 2000.
                        if (s.Substring(2, 1) == "/")
                        {
                            if (s.Substring(5, 1) == "/")
                            {
                                myFirmwareDate = new DateTime(Convert.ToInt32(s.Substring(6)) + 2000, Convert.ToInt32(s.Substring(0, 2)), Convert.ToInt32(s.Substring(3, 2)));
                            }
                            else
                            {
                                myFirmwareDate = new DateTime(Convert.ToInt32(s.Substring(5)) + 2000, Convert.ToInt32(s.Substring(0, 2)), Convert.ToInt32(s.Substring(3, 1)));
                            }
                        }
                        else
                        {
                            if (s.Substring(4, 1) == "/")
                            {
                                myFirmwareDate = new DateTime(Convert.ToInt32(s.Substring(5)) + 2000, Convert.ToInt32(s.Substring(0, 1)), Convert.ToInt32(s.Substring(2, 2)));
                            }
                            else
                            {
                                myFirmwareDate = new DateTime(Convert.ToInt32(s.Substring(4)) + 2000, Convert.ToInt32(s.Substring(0, 1)), Convert.ToInt32(s.Substring(2, 1)));
                            }
                        }
                        myDateBDFirmware = myFirmwareDate;
                    }
                    catch
                    {
                    }
                    // A BD date that fails to parse is ignored. myFirmwareDate then still holds
                    // the date from the first reply, or the default, and the EXPIRED branch below
                    // builds on that value.
                    step = 3;
                }
                else if (step == 3)
                {
                    if (s.Contains("EXPIRED"))
                    {
                        // EXPIRED sets the inherited myIsBetaBomb flag and moves the BD date three
                        // months on, e.g. 15 July 2021 becomes 15 October 2021.
                        myIsBetaBomb = true;
                        myFirmwareDate = myFirmwareDate.AddMonths(3);
                        myDateBDFirmware = myFirmwareDate;
                    }
                    else if (s.Contains("REFVER"))
                    {
                        // REFVER means the next token completes the version string, whereas
                        // CORE_VER ends the loop with the token after VERSION alone.
                        step = 4;
                    }
                    else if (s.Contains("CORE_VER"))
                    {
                        myVersionBDFW = tmpRefVersion;
                        break;
                    }

                }
                else if (step == 4)
                {
                    // The REFVER value comes first: VERSION "12" followed later by REFVER "4"
                    // gives "4b12".
                    myVersionBDFW = $"{s}b{tmpRefVersion}";
                    break;
                }
            }
            // An empty BD version after the second reply is reported as SendFailed, as for the
            // first reply.
            if (myVersionBDFW.Length == 0)
            {
                return CommandResultsEnum.SendFailed;
            }
            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// page goes out as one byte, so only its low eight bits reach the device. The reply passes
        /// when its first byte is 2 and its third is 75, one above the 74 of the 'J' request type;
        /// its length and contents are not checked here.
        /// </summary>
        public CommandResultsEnum RequestOptions(SerialPort serialPort, bool isCancel, int page)
        {
            if (false == SendGETOptions(serialPort, page))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (!((myAnswer[0] == 2) &&
                (myAnswer[2] == 75)))
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// SendStopAllOutput casts port to a byte, so 257 would be sent as 1. The reply must start
        /// with 6.
        /// </summary>
        public CommandResultsEnum RequestStopAllOutput(SerialPort serialPort, int port, bool isCancel)
        {
            if (false == SendStopAllOutput(serialPort, port))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 40, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (myAnswer[0] != 6)
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        public CommandResultsEnum ConfigurePipeMode(SerialPort serialPort, bool isCancel, bool state, byte portA, byte portB, byte highBits = 0x00)
        {
            // myAnswer is zeroed first so that the check for 6 below cannot pass on a byte left
            // over from an earlier reply.
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }
            if (false == SendSETPipe(serialPort, state, portA, portB, highBits))
            {
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(isCancel, 20, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            if (myAnswer[0] != 6)
            {
                return CommandResultsEnum.BadAnswer;
            }
            return CommandResultsEnum.OK;
        }

        /*
         * Method used for 
         * - autobaud as an emergency way out when autobaud14 or autobaud20 do not work
         * - autodetection of message type
         * - check if the Receiver is present
         */
        private bool SendReset(SerialPort stream)
        {
            // The frame is 2, 0, 0x99, length, 10, sub-type, checksum, 3: eight bytes, exactly the
            // buffer size, so writing buffer.Length sends the whole frame.
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 0;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xB1;

            // The length byte counts the bytes after it up to the end of the payload: 6 - 4 = 2
            // here.
            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                // Answer length, status and error text are reset only after a successful write;
                // with a closed port the previous answer state is left as it was.
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendReset failed. COM is closed.");
            return false;

        }

        /// <summary>
        /// Same frame as SendReset with sub-type 0xAE. The checksum adds bytes 1 to 5 modulo 256: 0
        /// + 0x99 + 2 + 10 + 0xAE = 339, stored as 83 (0x53).
        /// </summary>
        private bool SendGETID(SerialPort stream)
        {
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 0;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xAE;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendGETID failed. COM is closed.");
            return false;

        }

        /// <summary>
        /// Same eight-byte frame as SendGETID, with sub-type 0xB2.
        /// </summary>
        private bool SendGETAUTOTEST(SerialPortCrossPlatform.SerialPort stream)
        {
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 0;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xB2;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendGETAUTOTEST failed. COM is closed.");
            return false;
        }

        /// <summary>
        /// Same eight-byte frame as SendGETID, with sub-type 0xAA.
        /// </summary>
        private bool SendGETPOWERTEMP(SerialPort stream)
        {
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 0;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xAA;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendGETPOWERTEMP failed. COM is closed.");
            return false;
        }

        /*
         * Method used to get the RxMode before all other operations
         */
        private bool SendBREAKRET(SerialPort stream)
        {
            // No payload: the frame is 2, 0, 'o', 0, checksum, 3, so the length byte is 0 and the
            // checksum is just the value of 'o', 111.
            byte[] buffer = new byte[6];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = (byte)('o');
            // Length will be written afterwards
            buffer[length++] = 0;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendSPARKBREAKRET failed. COM is closed.");
            return false;
        }

        /*
         * Method used to get software version of the packet spark when listening to RF
         */
        private bool SendBDBREAKRET(SerialPort stream)
        {
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 0x02;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xB6;

            // The 0x02 written earlier is replaced by the computed length, which is also 2, before
            // the checksum includes it.
            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendSPARKBREAKRET failed. COM is closed.");
            return false;
        }

        /*
         * Method to put off all the leds on the minimal packet spark
         */
        private bool SendSwitchOFFLeds(SerialPort stream)
        {
            byte[] buffer = new byte[10];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x99;
            // Length will be written afterwards
            buffer[length++] = 4;
            // Message type
            buffer[length++] = 10;
            // Sub Message type
            buffer[length++] = 0xB5;
            // Two payload bytes, 1 and 0, follow the sub-type, which makes the length byte 4 and
            // the frame ten bytes.
            buffer[length++] = 1;
            buffer[length++] = 0;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendSwitchOFFLeds failed. COM is closed.");
            return false;
        }

        /*
         * Method to stop all the OUNITNMEA outputs
         */
        private bool SendStopAllOutput(SerialPort stream, int port)
        {
            // 19 bytes: 4 header bytes, 13 payload bytes, the checksum and the end byte; the
            // length byte becomes 17 - 4 = 13.
            byte[] buffer = new byte[19];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = (byte)('d');
            // Length will be written afterwards
            buffer[length++] = 0;
            buffer[length++] = 0;
            buffer[length++] = 0;
            buffer[length++] = 0;
            // Nb record
            buffer[length++] = 3;
            buffer[length++] = 0;

            buffer[length++] = (byte)(1);
            buffer[length++] = 0;
            // Type: 7 = OUNITNMEA/OUTPNMEA
            buffer[length++] = 7;
            buffer[length++] = 4;
            // Value
            buffer[length++] = 0;
            // Only the low eight bits of port are sent.
            buffer[length++] = (byte)port;
            buffer[length++] = 0;
            buffer[length++] = 0;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("Send STOP NMEA failed. COM is closed.");
            return false;
        }

        /*
         * Method to get the default options
         * Default Options Parameters Messages are used to retrieve product configuration options status
         */
        private bool SendGETOptions(SerialPort stream, int page)
        {
            // Seven bytes, with page as the only payload byte, so the length byte is 1.
            byte[] buffer = new byte[7];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = (byte)('J');
            // Length will be written afterwards
            buffer[length++] = 0;
            buffer[length++] = (byte)page;

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                stream.Write(buffer, 0, buffer.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            System.Diagnostics.Debug.WriteLine("Send Get Option failed. COM is closed.");
            return false;
        }

        /// <summary>
        /// The length byte is written as 2 and later recomputed, again 2. When state is true the
        /// first payload byte is portA, otherwise portB is sent twice; highBits is ORed into both,
        /// e.g. portA 1, portB 2 and highBits 0x80 give 0x81 and 0x82.
        /// </summary>
        private bool SendSETPipe(SerialPort stream, bool state, byte portA, byte portB, byte highBits = 0x00)
        {
            byte[] buffer = new byte[8];
            int length = 0;
            buffer[length++] = 2;
            buffer[length++] = 0;
            buffer[length++] = 0x84;
            buffer[length++] = 2;
            if (state)
            {
                // Client UART
                buffer[length++] = (byte)((byte)portA | highBits);
            }
            else
            {
                buffer[length++] = (byte)((byte)portB | highBits);
            }
            // Client RL
            buffer[length++] = (byte)((byte)portB | highBits);

            buffer[3] = (byte)(length - 4);

            byte checkSum = 0;
            // From type to length
            for (int i = 1; i < length; i++) checkSum += buffer[i];
            buffer[length++] = checkSum;

            buffer[length++] = 3;
            if (stream.IsOpen)
            {
                // Unlike the other builders, this one resets the answer length and status before
                // the write rather than after it.
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(buffer, 0, buffer.Length);
                myErrorMessage = "";
                return true;
            }
            System.Diagnostics.Debug.WriteLine("SendSETPipe failed. COM is closed.");
            return false;
        }

    }
}

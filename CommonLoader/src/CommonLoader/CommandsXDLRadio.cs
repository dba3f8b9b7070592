#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using CommonLoader;
using System.Diagnostics;

using SerialPortCrossPlatform;
#endregion

namespace CommonLoader
{
    /// <summary>
    /// Beyond MyRadioName, this class keeps no state of its own. The reply bytes, reply length,
    /// command status and error message are inherited members that every send helper here resets
    /// before a reply is read.
    /// </summary>
    public class CommandsXDLRadio : Commands
    {
        #region Properties
        /// <summary>
        /// Starts empty. Only GetModelId writes it, so it stays empty until a model query succeeds.
        /// </summary>
        private string myRadioName = "";
        /// <summary>
        /// Holds the name GetModelId picked for the model code in the last successful reply, or
        /// that code as decimal text when it is not listed.
        /// </summary>
        public string MyRadioName
        {
            get
            {
                return myRadioName;
            }
            set
            {
                myRadioName = value;
            }
        }
        #endregion

        #region Country code enum
        /// <summary>
        /// The declared order (0..3) is never sent. SetCountryCode and RequestCountryCode each
        /// translate through their own switch to the wire bytes 0x01, 0x03, 0x09 and 0x0B, so a new
        /// member needs both switches and CountryCodeString updated.
        /// </summary>
        public enum CountryCodeEnum
        {
            RestOfWorld,
            CanAustNZE,
            Europe,
            USA
        };

        /// <summary>
        /// Gives display text for each country member. Indexing this dictionary with a member that
        /// has no entry throws KeyNotFoundException, so every enum member needs a line here.
        /// </summary>
        public static readonly Dictionary<CountryCodeEnum, string> CountryCodeString = new Dictionary<CountryCodeEnum, string>
        {
            {CountryCodeEnum.RestOfWorld, "Rest of World"},
            {CountryCodeEnum.CanAustNZE, "Canada/Australia/New Zealand"},
            {CountryCodeEnum.Europe, "Europe"},
            {CountryCodeEnum.USA, "USA"}
        };
        #endregion

        #region Power enum
        /// <summary>
        /// The position of each member (0 for Watt_0_1 up to 8 for Watt_35) equals the byte that
        /// SetPowerLimit and SendCurrentPowerLevel write. Those two switches, not a cast, define
        /// the mapping, so a new member must be added to both.
        /// </summary>
        public enum PowerEnum
        {
            /// <summary>
            /// 0.1 Watt
            /// </summary>
            Watt_0_1,
            /// <summary>
            /// 0.5 Watt
            /// </summary>
            Watt_0_5,
            /// <summary>
            /// 1 Watt
            /// </summary>
            Watt_1,
            /// <summary>
            /// 2 Watts
            /// </summary>
            Watt_2,
            /// <summary>
            /// 4 Watts
            /// </summary>
            Watt_4,
            /// <summary>
            /// 8 Watts
            /// </summary>
            Watt_8,
            /// <summary>
            /// 16 Watts
            /// </summary>
            Watt_16,
            /// <summary>
            /// 25 Watts
            /// </summary> 
            Watt_25,
            /// <summary>
            /// 35 Watts
            /// </summary> 
            Watt_35
        };

        /// <summary>
        /// Gives display text for each power member. The dictionary has one entry for each of the
        /// nine members, so lookups with any declared value succeed.
        /// </summary>
        public static readonly Dictionary<PowerEnum, string> PowerLimitString = new Dictionary<PowerEnum, string>
        {
            { PowerEnum.Watt_0_1,   "0.1 W" }, 
            { PowerEnum.Watt_0_5,   "0.5 W" },
            { PowerEnum.Watt_1,     "1 W" },
            { PowerEnum.Watt_2,     "2 W" },
            { PowerEnum.Watt_4,     "4 W" },
            { PowerEnum.Watt_8,     "8 W" },
            { PowerEnum.Watt_16,    "16 W" },
            { PowerEnum.Watt_25,    "25 W" },
            { PowerEnum.Watt_35,    "35 W" } 
        };
        #endregion

        #region Channel bandwidth enum
        /// <summary>
        /// SetChannelBandwidth sends 0x00, 0x01 and 0x02 for these members in their declared order,
        /// through an explicit switch.
        /// </summary>
        public enum ChannelBandwidthEnum
        {
            B_25_KHz,
            B_12_5_KHz,
            B_6_25_KHz
        };

        /// <summary>
        /// Gives display text for each bandwidth member. A new enum member needs an entry here, or
        /// an indexer lookup for it throws.
        /// </summary>
        public static readonly Dictionary<ChannelBandwidthEnum, string> ChannelBandwidthString = new Dictionary<ChannelBandwidthEnum, string>
        {
            { ChannelBandwidthEnum.B_25_KHz,   "25 KHz" }, 
            { ChannelBandwidthEnum.B_12_5_KHz,   "12.5 KHz" },
            { ChannelBandwidthEnum.B_6_25_KHz,     "6.25 KHz" }
        };
        #endregion

        #region Wireless mode enum
        /// <summary>
        /// The declared order of these members is never sent. SendWirelessMode looks up the byte to
        /// transmit in WirelessModeValues, so a member's position in this list has no effect on the
        /// wire.
        /// </summary>
        public enum WirelessModeEnum
        {
            TRIMV1_4800,
            TRIMV1_8000,
            TRIMV1_9600_1,
            TRIMV1_9600_5,
            TRIMV1_16000,
            TRIMV1_19200,
            PCC_EOT_4800_FEC_SCR,
            PCC_EOT_4800_SCR,
            PCC_EOT_4800_FEC,
            PCC_EOT_4800,
            PCC_FST_9600_FEC,
            PCC_FST_9600,
            PCC_FST_19200_FEC,
            PCC_FST_19200,
            PCC_EOT4_FEC_SCR_9600,
            PCC_EOT4_SCR_9600,
            PCC_EOT4_FEC_9600,
            PCC_EOT4_9600,
            PCC_EOT4_FEC_SCR_19200,
            PCC_EOT4_SCR_19200,
            PCC_EOT4_FEC_19200,
            PCC_EOT4_19200,
            SATEL_FEC_9600,
            SATEL_9600,
            SATEL_FEC_19200,
            SATEL_19200
        };
        #endregion

        #region Wireless mode value
        /// <summary>
        /// Holds one entry for each of the 26 WirelessModeEnum members, and the values do not
        /// follow enum order; for example TRIMV1_8000 maps to 19 and PCC_EOT4_9600 to 62.
        /// SendWirelessMode casts the value to byte, so values must stay within 0..255. A member
        /// with no entry makes that send return false, which the caller reports as SendFailed.
        /// </summary>
        public static readonly Dictionary<WirelessModeEnum, int> WirelessModeValues = new Dictionary<WirelessModeEnum, int>
        {
            { WirelessModeEnum.TRIMV1_4800, 0 }, 
            { WirelessModeEnum.TRIMV1_8000, 19 },
            { WirelessModeEnum.TRIMV1_9600_1, 1 },
            { WirelessModeEnum.TRIMV1_9600_5, 5 },
            { WirelessModeEnum.TRIMV1_16000, 18 },
            { WirelessModeEnum.TRIMV1_19200, 4 },
            { WirelessModeEnum.PCC_EOT_4800_FEC_SCR, 47 },
            { WirelessModeEnum.PCC_EOT_4800_SCR, 58 },
            { WirelessModeEnum.PCC_EOT_4800_FEC, 57 },
            { WirelessModeEnum.PCC_EOT_4800, 59 },
            { WirelessModeEnum.PCC_FST_9600_FEC, 44 },
            { WirelessModeEnum.PCC_FST_9600, 42 },
            { WirelessModeEnum.PCC_FST_19200_FEC, 45 },
            { WirelessModeEnum.PCC_FST_19200, 43 },
            { WirelessModeEnum.PCC_EOT4_FEC_SCR_9600, 49 },
            { WirelessModeEnum.PCC_EOT4_SCR_9600, 61 },
            { WirelessModeEnum.PCC_EOT4_FEC_9600, 60 },
            { WirelessModeEnum.PCC_EOT4_9600, 62 },
            { WirelessModeEnum.PCC_EOT4_FEC_SCR_19200, 41 },
            { WirelessModeEnum.PCC_EOT4_SCR_19200, 55 },
            { WirelessModeEnum.PCC_EOT4_FEC_19200, 54 },
            { WirelessModeEnum.PCC_EOT4_19200, 56 },
            { WirelessModeEnum.SATEL_FEC_9600, 37 },
            { WirelessModeEnum.SATEL_9600, 39 },
            { WirelessModeEnum.SATEL_FEC_19200, 46 },
            { WirelessModeEnum.SATEL_19200, 40 }
        };
        #endregion

        #region Repeater enum
        /// <summary>
        /// SendRepeaterMode casts the member straight to a byte, so Base1Repeater goes out as 0x00
        /// and Repeater2 as 0x03. Reordering or inserting members changes what the radio receives.
        /// </summary>
        public enum RepeaterTypeEnum
        {
            Base1Repeater,
            Base2Repeaters,
            Repeater1,
            Repeater2
        };
        #endregion

        #region RF Band enum
        /// <summary>
        /// RequestRFBand casts the reply byte straight to this enum, so a member's position is its
        /// wire value, with B390_430 at 0 and B403_473 at 7. The upper-bound check there names
        /// B403_473, so a member appended after it stays unreachable until that check changes.
        /// </summary>
        public enum RFBandEnum
        {
            B390_430,
            B430_470,
            B410_430,
            B430_450,
            B450_470,
            B150_174,
            B220_235,
            B403_473
        };

        /// <summary>
        /// Each array holds two numbers: the lower and the upper bound written in the member name.
        /// For example, B430_450 gives {430, 450}, so index 0 is the low end and index 1 the high
        /// end.
        /// </summary>
        public static readonly Dictionary<RFBandEnum, int[]> RFBandsRange = new Dictionary<RFBandEnum, int[]>
        {
            { RFBandEnum.B390_430, new[] {390, 430} },
            { RFBandEnum.B430_470, new[] {430, 470} },
            { RFBandEnum.B410_430, new[] {410, 430} },
            { RFBandEnum.B430_450, new[] {430, 450} },
            { RFBandEnum.B450_470, new[] {450, 470} },
            { RFBandEnum.B150_174, new[] {150, 174} },
            { RFBandEnum.B220_235, new[] {220, 235} },
            { RFBandEnum.B403_473, new[] {403, 473} }
        };

        #endregion

        #region Command mode
        /// <summary>
        /// On the text path, this succeeds when the reply contains "$PASHR,ACK". On the direct
        /// path, it writes a three-byte sequence and reads no reply at all, so OK means only that
        /// the port was open and the bytes were written.
        /// </summary>
        public CommandResultsEnum EnterCommandMode(SerialPort serialPort, bool isCancel, bool isDirect = false)
        {
            if (isDirect == false)
            {
                return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,CMD,D\r\n", "$PASHR,ACK");
            }
            else
            {
                if (SendCommandMode(serialPort) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                // The method returns only after this 2000 ms pause. Any command the caller sends
                // next is therefore written at least two seconds after the three-byte sequence.
                Thread.Sleep(2000);

                return CommandResultsEnum.OK;
            }
        }
        #endregion

        #region Dealer mode
        /// <summary>
        /// The text payload "014401ba" carries the same four bytes as the direct frame below. The
        /// last byte is the checksum: 0xFF - (0x44 + 0x01) = 0xBA, which follows the
        /// ComputeChecksum rule. Both paths must succeed against their own reply check for OK.
        /// </summary>
        public CommandResultsEnum EnterDealerMode(SerialPort serialPort, bool isCancel, bool isDirect = false)
        {
            if (isDirect == false)
            {
                return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,c4,4,014401ba\r\n", "$PASHR,RDP");
            }
            else
            {
                // The frame is written out literally rather than built with ComputeChecksum, so
                // changing any byte means recomputing the last one by hand.
                byte[] binaryCommand = new byte[4];
                binaryCommand[0] = 0x01;
                binaryCommand[1] = 0x44;
                binaryCommand[2] = 0x01;
                binaryCommand[3] = 0xBA;

                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                // myAnswer was zeroed above, so the position checks below cannot be satisfied by
                // bytes left over from an earlier, longer reply.
                if (SendBinaryCommand(serialPort, binaryCommand) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                // A false result from GetAnswer becomes NoAnswer, with no check made on whatever
                // bytes arrived.
                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                // This is the rule every binary exchange here follows. Byte 0 must be 1, byte 1
                // must be the sent tag plus 0x80 (here 0x44 becomes 0xC4), and byte 2 must be
                // zero. A new command added in this style should check its own tag plus 0x80 in
                // the same way.
                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xC4) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }
        #endregion

        #region Leave Command mode
        /// <summary>
        /// isWarmReset picks one of two frames that differ only in the value byte (0x01 or 0x00)
        /// and in the checksum that follows from it. The direct path expects the reply 01 9D 00 and
        /// waits 500 ms before reporting OK. The text path follows the reset with a parameter
        /// query.
        /// </summary>
        public CommandResultsEnum LeaveCommandMode(SerialPort serialPort, bool isCancel, bool isWarmReset, bool isDirect = false)
        {
            if (isDirect == false)
            {
                CommandResultsEnum retValue = CommandResultsEnum.OK;

                if (isWarmReset)
                {
                    // The payload is the warm-reset frame that SendLeaveCommandMode writes: 01 1D
                    // 01, then the checksum 0xFF - (0x1D + 0x01) = 0xE1.
                    retValue = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d01e1\r\n", "$PASHR,RDP");
                }
                else
                {
                    // The payload is the frame without warm reset: 01 1D 00, then the checksum
                    // 0xFF - 0x1D = 0xE2.
                    retValue = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9d,4,011d00e2\r\n", "$PASHR,RDP");
                }

                // This query runs whatever the reset command returned, and its result replaces
                // retValue. The text path therefore reports only the outcome of this second
                // exchange.
                retValue = RequestSendCommand(serialPort, isCancel, "$PASHQ,RDP,PAR,D\r\n", "$PASHR,RDP");

                return retValue;
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendLeaveCommandMode(serialPort, isWarmReset) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0x9D) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }
                else
                {
                    // The 500 ms pause happens only on success; every failure path returns
                    // straight away.
                    Thread.Sleep(500);
                    return CommandResultsEnum.OK;
                }
            }
        }
        #endregion

        /// <summary>
        /// The text payload "011ee1" is the same three-byte frame SendSaveConfiguration writes: 01
        /// 1E, then the checksum 0xFF - 0x1E = 0xE1. The direct path expects the reply 01 9E 00 and
        /// pauses 500 ms before OK.
        /// </summary>
        public CommandResultsEnum SaveConfiguration(SerialPort serialPort, bool isCancel, bool isDirect = false)
        {
            if (isDirect == false)
            {
                return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,9e,4,011ee1\r\n", "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendSaveConfiguration(serialPort) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0x9E) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }
                else
                {
                    Thread.Sleep(500);
                    return CommandResultsEnum.OK;
                }
            }
        }

        /// <summary>
        /// This method has only the text path. It sends a read request whose payload 01 70 22 ends
        /// with the checksum 0xFF - (0x70 + 0x22) = 0x6D. On OK, it decodes the whole reply buffer,
        /// splits it on ',' and '*', and takes the third byte of the hex field as the country byte.
        /// </summary>
        public CommandResultsEnum RequestCountryCode(SerialPort serialPort, bool isCancel, ref CountryCodeEnum countryCode)
        {
            CommandResultsEnum retValue = RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,f0,4,0170226d\r\n", "$PASHR,RDP");

            if (retValue == CommandResultsEnum.OK)
            {
                string answerString = System.Text.Encoding.UTF8.GetString(MyAnswer);
                // After the split, field 6 is read as a byte count and field 7 as the hex payload,
                // two characters per byte.
                string[] answerArray = answerString.Split(new[] { ',', '*' });

                if (answerArray.Length != 9)
                {
                    // The length check runs only when the split does not yield exactly nine
                    // fields. A nine-field reply is decoded without comparing the hex length to
                    // the count.
                    if (answerArray[7].Length != Convert.ToInt32(answerArray[6]) * 2)
                    {
                        return CommandResultsEnum.BadAnswer;
                    }
                }

                // Convert string to bytes array
                byte[] hexArray = StringToByteArray(answerArray[7]);

                // The byte is decoded with the same values SetCountryCode writes, so setting a
                // country and then reading it back gives the same member. Any other byte returns
                // BadAnswer and leaves countryCode as the caller passed it.
                switch (hexArray[2])
                {
                    case 0x01:
                        countryCode = CountryCodeEnum.RestOfWorld;
                        break;
                    case 0x03:
                        countryCode = CountryCodeEnum.CanAustNZE;
                        break;
                    case 0x09:
                        countryCode = CountryCodeEnum.Europe;
                        break;
                    case 0x0B:
                        countryCode = CountryCodeEnum.USA;
                        break;
                    default:
                        {
                            return CommandResultsEnum.BadAnswer;
                        }
                }

                return CommandResultsEnum.OK;
            }

            // A failure from the text exchange is passed through unchanged, and countryCode is not
            // touched.
            return retValue;
        }

        /// <summary>
        /// SetCountryCode builds the frame once. The text path hex-encodes that frame into the
        /// sentence, and the direct path writes its raw bytes. For example, Europe gives 01 70 21
        /// 09 65 (0xFF - (0x70 + 0x21 + 0x09) = 0x65), which is sent as "0170210965". A direct
        /// reply must be 01 F0 00.
        /// </summary>
        public CommandResultsEnum ConfigureCountryCode(SerialPort serialPort, bool isCancel, CountryCodeEnum countryCode, bool isDirect = false)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetCountryCode(countryCode, ref binaryCommand);

            if (isDirect == false)
            {
                // BitConverter.ToString yields "01-70-…"; removing the dashes and lowercasing
                // gives the same text as ByteArrayToString.
                string commandString = string.Format("$PASHS,RDP,PCC,D,XDL,f0,4,{0}\r\n", BitConverter.ToString(binaryCommand).Replace("-", string.Empty).ToLower());
                return RequestSendCommand(serialPort, isCancel, commandString, "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendBinaryCommand(serialPort, binaryCommand) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF0) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }

        /// <summary>
        /// This method has only the text path. SetPowerLimit builds the frame, so Watt_2 becomes 01
        /// 70 02 03 and then the checksum 0xFF - (0x70 + 0x02 + 0x03) = 0x8A, sent as "017002038a".
        /// </summary>
        public CommandResultsEnum ConfigurePowerLimitLevel(SerialPort serialPort, bool isCancel, PowerEnum powerLimit)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetPowerLimit(powerLimit, ref binaryCommand);

            string commandString = string.Format("$PASHS,RDP,PCC,D,XDL,f0,4,{0}\r\n", BitConverter.ToString(binaryCommand).Replace("-", string.Empty).ToLower());
            return RequestSendCommand(serialPort, isCancel, commandString, "$PASHR,RDP");
        }

        /// <summary>
        /// This method has only the direct path, and the frame is built inside
        /// SendCurrentPowerLevel under tag 0x71, so success requires the reply 01 F1 00. A
        /// PowerEnum value outside the nine members makes the send helper return false before
        /// writing, which is reported as SendFailed.
        /// </summary>
        public CommandResultsEnum ConfigureCurrentPowerLevel(SerialPort serialPort, bool isCancel, PowerEnum power)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendCurrentPowerLevel(serialPort, power) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF1) || (myAnswer[2] != 0))
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// This method has only the direct path. A mode with no entry in WirelessModeValues makes
        /// SendWirelessMode return false before writing, giving SendFailed. A written frame must be
        /// answered with 01 F0 00.
        /// </summary>
        public CommandResultsEnum ConfigureWirelessMode(SerialPort serialPort, bool isCancel, WirelessModeEnum mode)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendWirelessMode(serialPort, mode) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF0) || (myAnswer[2] != 0))
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// When state is true, this runs two exchanges in order: first the repeater type (reply 01
        /// ED 00), then the on switch (reply 01 D8 00). If the type exchange fails, the method
        /// returns before the switch is sent. When state is false, only the off switch is sent and
        /// mode is ignored.
        /// </summary>
        public CommandResultsEnum ConfigureRepeaterMode(SerialPort serialPort, bool isCancel, bool state, RepeaterTypeEnum mode)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (state)
            {
                if (SendRepeaterMode(serialPort, mode) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xED) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                // The switch is sent only after the type was accepted, so the radio never receives
                // "on" when the type command failed.
                if (SendRepeaterState(serialPort, true) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xD8) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }
            }
            else
            {
                // The disable branch sends only the off frame; the repeater type stays whatever
                // the radio last accepted.
                if (SendRepeaterState(serialPort, false) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xD8) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// This method has only the direct path. SendRepeaterDelay keeps only the low 16 bits of
        /// delay, so 70000 (0x11170) goes out as 0x1170, i.e. 4464. Success requires the reply 01
        /// 9A 00.
        /// </summary>
        public CommandResultsEnum ConfigureRepeaterDelay(SerialPort serialPort, bool isCancel, int delay)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendRepeaterDelay(serialPort, delay) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0x9A) || (myAnswer[2] != 0))
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// SetChannelBandwidth builds the frame once for both paths. For example, B_12_5_KHz
        /// becomes 01 70 04 01 and then the checksum 0xFF - (0x70 + 0x04 + 0x01) = 0x8A, sent as
        /// text "017004018a". A direct reply must be 01 F0 00.
        /// </summary>
        public CommandResultsEnum ConfigureChannelBandWidth(SerialPort serialPort, bool isCancel, ChannelBandwidthEnum channelBandwidth, bool isDirect = false)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetChannelBandwidth(channelBandwidth, ref binaryCommand);

            if (isDirect == false)
            {
                string commandString = string.Format("$PASHS,RDP,PCC,D,XDL,f0,4,{0}\r\n", BitConverter.ToString(binaryCommand).Replace("-", string.Empty).ToLower());
                return RequestSendCommand(serialPort, isCancel, commandString, "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendBinaryCommand(serialPort, binaryCommand) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF0) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }

        #region Frequency

        /// <summary>
        /// The payload "010301fb" is the frame SetCurrentChannel would build for channel 1: 01 03
        /// 01, then the checksum 0xFF - (0x03 + 0x01) = 0xFB. It travels over the text path instead
        /// of the binary one.
        /// </summary>
        public CommandResultsEnum SetCurrentChannelTo1(SerialPort serialPort, bool isCancel)
        {
            return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,83,4,010301fb\r\n", "$PASHR,RDP");
        }

        /// <summary>
        /// This method has only the direct path. Channel 5 gives 01 03 05 and then the checksum
        /// 0xFF - (0x03 + 0x05) = 0xF7. Any byte value is passed through without a range check, and
        /// success requires the reply 01 83 00.
        /// </summary>
        public CommandResultsEnum ConfigureCurrentChannel(SerialPort serialPort, bool isCancel, byte channel)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetCurrentChannel(channel, ref binaryCommand);

            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendBinaryCommand(serialPort, binaryCommand) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0x83) || (myAnswer[2] != 0))
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The payload 01 70 01 FF 8F shows the checksum wrapping: 0x70 + 0x01 + 0xFF = 0x170,
        /// which keeps 0x70 as a byte, and 0xFF - 0x70 = 0x8F.
        /// </summary>
        public CommandResultsEnum DeleteFrequencyTable(SerialPort serialPort, bool isCancel)
        {
            return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,f0,4,017001ff8f\r\n", "$PASHR,RDP");
        }

        /// <summary>
        /// SetTXFrequency builds the frame, which is the channel followed by the frequency in four
        /// bytes, most significant first. The text sentence carries it under "b7". A direct reply
        /// must be 01 B7 00, that is, the tag 0x37 plus 0x80.
        /// </summary>
        public CommandResultsEnum ConfigureTXFrequency(SerialPort serialPort, bool isCancel, byte channel, uint frequency, bool isDirect = false)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetTXFrequency(channel, frequency, ref binaryCommand);

            if (isDirect == false)
            {
                string commandString = string.Format("$PASHS,RDP,PCC,D,XDL,b7,4,{0}\r\n", BitConverter.ToString(binaryCommand).Replace("-", string.Empty).ToLower());
                return RequestSendCommand(serialPort, isCancel, commandString, "$PASHR,RDP");
            }
            else
            {

                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendBinaryCommand(serialPort, binaryCommand) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xB7) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }

        /// <summary>
        /// This mirrors ConfigureTXFrequency with tag 0x39. The text code is "b9", and a direct
        /// reply must be 01 B9 00.
        /// </summary>
        public CommandResultsEnum ConfigureRXFrequency(SerialPort serialPort, bool isCancel, byte channel, uint frequency, bool isDirect = false)
        {
            byte[] binaryCommand = new byte[0];
            int length = 0;

            length = SetRXFrequency(channel, frequency, ref binaryCommand);

            if (isDirect == false)
            {
                string commandString = string.Format("$PASHS,RDP,PCC,D,XDL,b9,4,{0}\r\n", BitConverter.ToString(binaryCommand).Replace("-", string.Empty).ToLower());
                return RequestSendCommand(serialPort, isCancel, commandString, "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendBinaryCommand(serialPort, binaryCommand) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xB9) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }

        #endregion

        /// <summary>
        /// This sends the same request as GetModelId but passes only when the reply starts at byte
        /// 0 with 01 B4 40, where 0x40 is the code GetModelId names "XDL". Unlike GetModelId, it
        /// does not skip leading zero bytes and does not set MyRadioName.
        /// </summary>
        public CommandResultsEnum CheckXDLConnected(SerialPort serialPort, bool isCancel)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETModelID(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xB4) || (myAnswer[2] != 0x40))
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// This sends the model request and finds the reply start by skipping zero bytes. It then
        /// requires 01 B4 and names the radio from the byte after them. OK is returned for any
        /// code, listed or not.
        /// </summary>
        public CommandResultsEnum GetModelId(SerialPort serialPort, bool isCancel)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETModelID(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 20, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            // The loop stops at the first non-zero byte within myAnswerLength bytes. If every
            // scanned byte is zero, index ends on the last scanned position, and if myAnswerLength
            // is 0 it stays 0. For example, the reply 00 01 B4 0B gives index 1 and the code 0x0B.
            int index = 0;

            for (int i = 0; i < myAnswerLength; i++)
            {
                index = i;
                if (myAnswer[i] != 0)
                {
                    break;
                }
            }

            // The two bytes at the found start must be 01 B4. Otherwise the result is BadAnswer
            // and MyRadioName keeps its earlier value.
            if ((myAnswer[index] != 1) || (myAnswer[index + 1] != 0xB4))
            {
                return CommandResultsEnum.BadAnswer;
            }

            // The byte after 01 B4 picks the name; note that both 0x07 and 0x0D map to "ADLF".
            if (myAnswer[index + 2] == 0x07)
            {
                myRadioName = "ADLF";
            }
            else if (myAnswer[index + 2] == 0x08)
            {
                myRadioName = "LEICA_SLR";
            }
            else if (myAnswer[index + 2] == 0x09)
            {
                myRadioName = "ADLV";
            }
            else if (myAnswer[index + 2] == 0x0A)
            {
                myRadioName = "ADLS";
            }
            else if (myAnswer[index + 2] == 0x0B)
            {
                myRadioName = "ADLP";
            }
            else if (myAnswer[index + 2] == 0x0D)
            {
                myRadioName = "ADLF";
            }
            else if (myAnswer[index + 2] == 0x0E)
            {
                myRadioName = "ADLO";
            }
            else if (myAnswer[index + 2] == 0x0F)
            {
                myRadioName = "ADLP-HTC";
            }
            else if (myAnswer[index + 2] == 0x10)
            {
                myRadioName = "ADL35";
            }
            else if (myAnswer[index + 2] == 0x40)
            {
                myRadioName = "XDL";
            }
            else if (myAnswer[index + 2] == 0x41)
            {
                myRadioName = "SCOUT";
            }
            else if (myAnswer[index + 2] == 0x42)
            {
                myRadioName = "SODIUM";
            }
            else if (myAnswer[index + 2] == 0x43)
            {
                myRadioName = "CRICKETBALL";
            }
            else
            {
                // An unlisted code is stored as decimal text, so 0x20 becomes "32".
                myRadioName = myAnswer[index + 2].ToString();
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The reply must start with 01 B3. After these two bytes come three two-byte fields at
        /// offsets 2, 4 and 6, which become the dotted major.minor.build string. No status byte is
        /// checked.
        /// </summary>
        public CommandResultsEnum RequestVersion(SerialPort serialPort, bool isCancel, ref string version)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETVersion(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xB3))
            {

                return CommandResultsEnum.BadAnswer;
            }

            // major number
            byte[] majorNbr = new byte[2];
            Array.Copy(myAnswer, 2, majorNbr, 0, 2);

            // minor number
            byte[] minorNbr = new byte[2];
            Array.Copy(myAnswer, 4, minorNbr, 0, 2);

            // build number
            byte[] buildNbr = new byte[2];
            Array.Copy(myAnswer, 6, buildNbr, 0, 2);

            // Each byte is formatted with "x1": lowercase hex with no padding, one or two digits.
            // Bytes 01 02 00 05 00 0A therefore give "12", "05" and "0a", so version becomes
            // "12.05.0a".
            StringBuilder sb1 = new StringBuilder();
            for (int i = 0; i < majorNbr.Length; i++)
            {
                sb1.Append(majorNbr[i].ToString("x1"));
            }

            StringBuilder sb2 = new StringBuilder();
            for (int i = 0; i < minorNbr.Length; i++)
            {
                sb2.Append(minorNbr[i].ToString("x1"));
            }

            StringBuilder sb3 = new StringBuilder();
            for (int i = 0; i < buildNbr.Length; i++)
            {
                sb3.Append(buildNbr[i].ToString("x1"));
            }

            // version is written only on this success path; on every failure it keeps the caller's
            // value.
            version = string.Format("{0}.{1}.{2}", sb1, sb2, sb3);

            return CommandResultsEnum.OK;
        }
        /// <summary>
        /// The reply must start with 01 C5. Byte 2 gives the programmed state, and the ten bytes
        /// after it are the serial text.
        /// </summary>
        public CommandResultsEnum RequestSerialNumber(SerialPort serialPort, bool isCancel, ref bool isProgrammed, ref string serial)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETSerialNumber(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xC5))
            {
                return CommandResultsEnum.BadAnswer;
            }

            // A status of 0 means programmed and 2 means not programmed. Any other status returns
            // BadAnswer, and neither out value is written.
            if (myAnswer[2] == 0)
            {
                isProgrammed = true; // Programmed
            }
            else if (myAnswer[2] == 2)
            {
                isProgrammed = false;   // Not Programmed
            }
            else
            {
                return CommandResultsEnum.BadAnswer;
            }

            // The serial is read from offsets 3 to 12, even when the radio reports it is not
            // programmed. Encoding.UTF8.GetString keeps zero bytes as '\0' characters, so a
            // shorter serial carries trailing '\0's; nothing trims them.
            byte[] serialArray = new byte[10];
            Array.Copy(myAnswer, 3, serialArray, 0, 10);
            serial = string.Format("{0}", Encoding.UTF8.GetString(serialArray));

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Both paths send the same 15 bytes: the text path as hex with the count field "7", the
        /// direct path through SendMaxFactoryPower2W. This frame starts with 02 00 77 rather than
        /// the 01-tag layout, and no checksum is computed for it.
        /// </summary>
        public CommandResultsEnum ConfigureMaxFactoryPower2W(SerialPort serialPort, bool isCancel, bool isDirect = false)
        {
            /*
             * 0200 77096100223200000000033803
             */

            if (isDirect == false)
            {
                return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,00,7,020077096100223200000000033803\r\n", "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendMaxFactoryPower2W(serialPort) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                // All seven checked positions must match exactly. Any difference, including a
                // reply shorter than seven bytes, which leaves zeros from clearing, gives
                // BadAnswer.
                if ((myAnswer[0] != 2) || (myAnswer[1] != 0) || 
                    (myAnswer[2] != 0x77) || (myAnswer[3] != 0x01) || 
                    (myAnswer[4] != 0xA2) || (myAnswer[5] != 0x1A) || (myAnswer[6] != 0x03))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }

        /// <summary>
        /// This method works only on the direct path. With isDirect false, it returns SendFailed
        /// without writing anything, and is2W is left unchanged. On the direct path, the reply must
        /// start with 02 00 77.
        /// </summary>
        public CommandResultsEnum IsMaxFactoryPower2W(SerialPort serialPort, bool isCancel, ref bool is2W, bool isDirect = false)
        {
            if (isDirect == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETMaxFactoryPower(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 2) || 
                (myAnswer[1] != 0) || 
                (myAnswer[2] != 0x77))
            {
                return CommandResultsEnum.BadAnswer;
            }

            // Byte 12 equal to 0x03 means true and any other value false. That includes a reply
            // shorter than 13 bytes, because the cleared buffer leaves a zero at this position.
            if (myAnswer[12] == 0x03)
            {
                is2W = true;
            }
            else
            {
                is2W = false;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The text payload "017032005d" is the frame SendSETBladeMode writes: 01 70 32 00, then
        /// the checksum 0xFF - (0x70 + 0x32 + 0x00) = 0x5D. A direct reply must be 01 F0 00.
        /// </summary>
        public CommandResultsEnum ConfigureBladeMode(SerialPort serialPort, bool isCancel, bool isDirect = false)
        {
            // $PASHS,RDP,PCC,D,XDL,f0,4,017032005d

            if (isDirect == false)
            {
                return RequestSendCommand(serialPort, isCancel, "$PASHS,RDP,PCC,D,XDL,f0,4,017032005d\r\n", "$PASHR,RDP");
            }
            else
            {
                // Clear Answer
                for (int i = 0; i < myAnswer.Length; i++)
                {
                    myAnswer[i] = 0;
                }

                if (SendSETBladeMode(serialPort) == false)
                {
                    return CommandResultsEnum.SendFailed;
                }

                if (GetAnswer(isCancel, 40, false) == false)
                {
                    return CommandResultsEnum.NoAnswer;
                }

                if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF0) || (myAnswer[2] != 0))
                {
                    return CommandResultsEnum.BadAnswer;
                }

                return CommandResultsEnum.OK;
            }
        }


        /// <summary>
        /// Like IsMaxFactoryPower2W, this works only on the direct path, and isDirect false returns
        /// SendFailed with nothing written. The reply must start with 01 F0. Byte 2 equal to zero
        /// means blade mode, and any other value means not.
        /// </summary>
        public CommandResultsEnum RequestBladeMode(SerialPort serialPort, bool isCancel, ref bool isBladeMode, bool isDirect = false)
        {
            if (isDirect == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETBladeMode(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xF0))
            {
                return CommandResultsEnum.BadAnswer;
            }

            if (myAnswer[2] == 0)
            {
                isBladeMode = true;
            }
            else
            {
                isBladeMode = false;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The reply must start with 01 B5. Byte 2 is the band's position in RFBandEnum, so 0x04
        /// gives B450_470, for which RFBandsRange holds {450, 470}.
        /// </summary>
        public CommandResultsEnum RequestRFBand(SerialPort serialPort, bool isCancel, ref RFBandEnum band)
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendGETRFBand(serialPort) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            if (GetAnswer(isCancel, 40, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            if ((myAnswer[0] != 1) || (myAnswer[1] != 0xB5))
            {
                return CommandResultsEnum.BadAnswer;
            }

            // Bytes above 7 have no enum member. They return BadAnswer and band keeps the caller's
            // value.
            if (myAnswer[2] > (byte)RFBandEnum.B403_473)
            {
                return CommandResultsEnum.BadAnswer;
            }

            band = (RFBandEnum)myAnswer[2];

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// This is the text transport the sentence-based methods share. The default expected text
        /// is "$PASHR,ACK", and most callers pass "$PASHR,RDP" instead. The check only requires the
        /// expected text to appear somewhere in the reply, not at its start.
        /// </summary>
        private CommandResultsEnum RequestSendCommand(SerialPort serialPort, bool isCancel, string command,
                                                      string answer = "$PASHR,ACK")
        {
            // Clear Answer
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }

            if (SendCommand(serialPort, command) == false)
            {
                return CommandResultsEnum.SendFailed;
            }

            // GetAnswer gets 400 here, while the binary exchanges in this class pass 40 (and
            // GetModelId 20).
            if (GetAnswer(isCancel, 400, false) == false)
            {
                return CommandResultsEnum.NoAnswer;
            }

            // The whole buffer is decoded, not just myAnswerLength bytes. The zeros left by
            // clearing become '\0' characters, which do not affect Contains. Because the buffer
            // was cleared first, text from an earlier reply cannot produce a match.
            string answerString = System.Text.Encoding.UTF8.GetString(MyAnswer);
            if (answerString.Contains(answer) == false)
            {
                return CommandResultsEnum.BadAnswer;
            }

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// If the port is closed, this writes nothing, logs the command text, and returns false,
        /// which callers report as SendFailed. Otherwise, it writes the sentence as given, without
        /// adding line endings, so callers include "\r\n" themselves.
        /// </summary>
        private bool SendCommand(SerialPort stream, string command)
        {
            if (stream.IsOpen)
            {
                stream.Write(command);

                // These three resets happen only after a successful write. They clear the previous
                // error, mark the command as sent and zero the reply length before GetAnswer
                // collects the new reply.
                MyErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine(string.Format("Send command {0} failed. COM is closed.", command));
                return false;
            }
        }

        #region TLV commands

        /// <summary>
        /// This adds the bytes from index 1 up to length - 1, wrapping at 256 and skipping the
        /// leading 0x01, and returns 0xFF minus the sum. Callers write binaryCommand[index++] =
        /// ComputeChecksum(binaryCommand, index), where index is incremented before the call, so
        /// the sum also covers the checksum slot. That slot is still zero and adds nothing. For
        /// example, 01 03 05 sums to 0x08, giving 0xF7.
        /// </summary>
        private byte ComputeChecksum(byte[] binaryCommand, int length)
        {
            byte checksum = 0;
            for (int i = 1; i < length; i++)
            {
                checksum = (byte)(checksum + binaryCommand[i]);
            }
            return (byte)(0xff - checksum);
        }

       
        /// <summary>
        /// This turns bytes into lowercase hex with no separators, so {0x01, 0xAB} becomes "01ab".
        /// It is the same text the Configure methods build inline for their sentences.
        /// </summary>
        private string ByteArrayToString(byte[] ba)
        {
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", string.Empty).ToLower();
        }

        /// <summary>
        /// This reads two characters per byte in base 16, upper or lower case, so "6d" becomes
        /// 0x6D, and an empty string gives an empty array. An odd-length string throws
        /// ArgumentOutOfRangeException at its last character, and non-hex characters throw
        /// FormatException.
        /// </summary>
        private byte[] StringToByteArray(string hex)
        {
            int numberChars = hex.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// This replaces the caller's array with a new five-byte frame: tag 01 70, the byte 0x21,
        /// the country byte and the checksum. It returns the number of bytes written. Any value
        /// outside the listed cases is sent as 0x01, the same as RestOfWorld.
        /// </summary>
        private int SetCountryCode(CountryCodeEnum countryCode, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[5];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            // TLV length
            binaryCommand[index++] = 0x21;

            // TLV value
            switch (countryCode)
            {
                case CountryCodeEnum.CanAustNZE:
                    binaryCommand[index++] = 0x03;
                    break;
                case CountryCodeEnum.Europe:
                    binaryCommand[index++] = 0x09;
                    break;
                case CountryCodeEnum.USA:
                    binaryCommand[index++] = 0x0B;
                    break;
                case CountryCodeEnum.RestOfWorld:
                default:
                    binaryCommand[index++] = 0x01;
                    break;
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            // Here index is 5, equal to the array length, so the whole frame is filled.
            return index;
        }

        /// <summary>
        /// This builds a five-byte frame: tag 01 70, the byte 0x02, the power byte 0x00 to 0x08
        /// following enum order, and the checksum. For example, Watt_35 gives 01 70 02 08, then the
        /// checksum 0xFF - 0x7A = 0x85.
        /// </summary>
        private int SetPowerLimit(PowerEnum powerLimit, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[5];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            // TLV length
            binaryCommand[index++] = 0x02;

            // TLV value
            switch (powerLimit)
            {
                case PowerEnum.Watt_0_1:
                    binaryCommand[index++] = 0x00;
                    break;
                case PowerEnum.Watt_0_5:
                    binaryCommand[index++] = 0x01;
                    break;
                case PowerEnum.Watt_1:
                    binaryCommand[index++] = 0x02;
                    break;
                case PowerEnum.Watt_2:
                    binaryCommand[index++] = 0x03;
                    break;
                case PowerEnum.Watt_4:
                    binaryCommand[index++] = 0x04;
                    break;
                case PowerEnum.Watt_8:
                    binaryCommand[index++] = 0x05;
                    break;
                case PowerEnum.Watt_16:
                    binaryCommand[index++] = 0x06;
                    break;
                case PowerEnum.Watt_25:
                    binaryCommand[index++] = 0x07;
                    break;
                case PowerEnum.Watt_35:
                    binaryCommand[index++] = 0x08;
                    break;
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This builds a five-byte frame: tag 01 70, the byte 0x04, the bandwidth byte and the
        /// checksum. B_25_KHz gives 01 70 04 00, then the checksum 0xFF - 0x74 = 0x8B.
        /// </summary>
        private int SetChannelBandwidth(ChannelBandwidthEnum bandwidth, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[5];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            // TLV length
            binaryCommand[index++] = 0x04;

            // TLV value
            switch (bandwidth)
            {
                case ChannelBandwidthEnum.B_25_KHz:
                    binaryCommand[index++] = 0x00;
                    break;
                case ChannelBandwidthEnum.B_12_5_KHz:
                    binaryCommand[index++] = 0x01;
                    break;
                case ChannelBandwidthEnum.B_6_25_KHz:
                    binaryCommand[index++] = 0x02;
                    break;
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This frame has no length byte: tag 01 03, the channel and the checksum, four bytes in
        /// all. Channel 1 gives 01 03 01 FB, the same bytes as the fixed payload in
        /// SetCurrentChannelTo1.
        /// </summary>
        private int SetCurrentChannel(byte channel, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x03;

            // TLV value
            binaryCommand[index++] = channel;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This builds the four-byte read request 01 38, the channel and the checksum. Channel 1
        /// gives the checksum 0xFF - (0x38 + 0x01) = 0xC6.
        /// </summary>
        private int GetTXFrequency(byte channel, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x38;

            // TLV value
            binaryCommand[index++] = channel;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This builds an eight-byte frame: tag 01 37, the channel, the frequency as four bytes
        /// with the most significant first, and the checksum. A frequency of 450000000 (0x1AD27480)
        /// on channel 1 is sent as 01 37 01 1A D2 74 80. Its byte sum wraps to 0x18, giving the
        /// checksum 0xE7.
        /// </summary>
        private int SetTXFrequency(byte channel, uint frequency, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[8];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x37;

            // TLV value
            binaryCommand[index++] = channel; // channel
            binaryCommand[index++] = (byte)((frequency >> 24) & 0xFF);
            binaryCommand[index++] = (byte)((frequency >> 16) & 0xFF);
            binaryCommand[index++] = (byte)((frequency >> 8) & 0xFF);
            binaryCommand[index++] = (byte)(frequency & 0xFF);

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This builds the four-byte read request 01 3A, the channel and the checksum. Channel 1
        /// gives 0xFF - (0x3A + 0x01) = 0xC4.
        /// </summary>
        private int GetRXFrequency(byte channel, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x3A;

            // TLV value
            binaryCommand[index++] = channel;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This uses the same eight-byte layout as SetTXFrequency with tag 0x39. The same example,
        /// channel 1 and 450000000, gives a sum of 0x1A wrapped and the checksum 0xE5.
        /// </summary>
        private int SetRXFrequency(byte channel, uint frequency, ref byte[] binaryCommand)
        {
            binaryCommand = new byte[8];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x39;

            // TLV value
            binaryCommand[index++] = channel; // channel
            binaryCommand[index++] = (byte)((frequency >> 24) & 0xFF);
            binaryCommand[index++] = (byte)((frequency >> 16) & 0xFF);
            binaryCommand[index++] = (byte)((frequency >> 8) & 0xFF);
            binaryCommand[index++] = (byte)(frequency & 0xFF);

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);
            return index;
        }

        /// <summary>
        /// This builds the three-byte request 01 34, then the checksum 0xFF - 0x34 = 0xCB. It
        /// writes the request only if the port is open, and otherwise returns false without
        /// touching the shared state.
        /// </summary>
        private bool SendGETModelID(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x34;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                // Every Send helper below repeats these three resets after its write. A new helper
                // must do the same so GetAnswer starts from a zero reply length.
                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETModelID failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds the three-byte request 01 33, then the checksum 0xFF - 0x33 = 0xCC. The
        /// reply is expected to start with 01 B3.
        /// </summary>
        private bool SendGETVersion(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x33;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETVersion failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds the three-byte request 01 45, then the checksum 0xFF - 0x45 = 0xBA. The
        /// reply is expected to start with 01 C5.
        /// </summary>
        private bool SendGETSerialNumber(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x45;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETSerialNumber failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This sequence is three identical bytes with no tag or checksum. EnterCommandMode reads
        /// no reply to it and relies only on its fixed pause.
        /// </summary>
        private bool SendCommandMode(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            binaryCommand[index++] = 0x2B;
            binaryCommand[index++] = 0x2B;
            binaryCommand[index++] = 0x2B;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendCommandMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes the checksum bytes as constants (0xE1 or 0xE2) instead of calling
        /// ComputeChecksum. They equal what ComputeChecksum would return for 01 1D 01 and 01 1D 00,
        /// so a change to the value byte needs its checksum recomputed.
        /// </summary>
        private bool SendLeaveCommandMode(SerialPort stream, bool isWarmReset)
        {
            byte[] binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x1D;

            // TLV checksum
            if (isWarmReset)
            {
                binaryCommand[index++] = 0x01;
                binaryCommand[index++] = 0xE1;
            }
            else
            {
                binaryCommand[index++] = 0x00;
                binaryCommand[index++] = 0xE2;
            }

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendLeaveCommandMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes the fixed 15-byte frame that the text path of ConfigureMaxFactoryPower2W
        /// sends as hex. None of its bytes come from ComputeChecksum, so a change to the frame must
        /// be mirrored in the text sentence.
        /// </summary>
        private bool SendMaxFactoryPower2W(SerialPort stream)
        {
            //0200 770961 00 22 3200 0000 0003 38 03
            byte[] binaryCommand = new Byte[15];

            int index = 0;
            binaryCommand[index++] = 0x02;
            binaryCommand[index++] = 0x00;
            binaryCommand[index++] = 0x77;

            binaryCommand[index++] = 0x09;
            binaryCommand[index++] = 0x61;

            binaryCommand[index++] = 0x00;

            binaryCommand[index++] = 0x22;
            binaryCommand[index++] = 0x32;

            binaryCommand[index++] = 0x00;
            binaryCommand[index++] = 0x00;
            binaryCommand[index++] = 0x00;
            binaryCommand[index++] = 0x00;

            binaryCommand[index++] = 0x03;
            binaryCommand[index++] = 0x38;

            binaryCommand[index++] = 0x03;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendMaxFactoryPower2W failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes a fixed 11-byte request in the same 02 00 77 layout. IsMaxFactoryPower2W
        /// reads byte 12 of the reply.
        /// </summary>
        private bool SendGETMaxFactoryPower(SerialPort stream)
        {
            byte[] binaryCommand = new Byte[11];

            int index = 0;
            binaryCommand[index++] = 0x02;
            binaryCommand[index++] = 0x00;
            binaryCommand[index++] = 0x77;

            binaryCommand[index++] = 0x05;
            binaryCommand[index++] = 0x61;

            binaryCommand[index++] = 0x59;

            binaryCommand[index++] = 0x2B;

            binaryCommand[index++] = 0x29;

            binaryCommand[index++] = 0x09;

            binaryCommand[index++] = 0x93;

            binaryCommand[index++] = 0x03;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETMaxFactoryPower failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes 01 70 32 00 5D literally; 0x5D equals ComputeChecksum's result for these
        /// bytes. The same bytes appear as the text payload in ConfigureBladeMode.
        /// </summary>
        private bool SendSETBladeMode(SerialPort stream)
        {
            byte[] binaryCommand = new byte[5];

            int index = 0;
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            binaryCommand[index++] = 0x32;

            binaryCommand[index++] = 0x00;

            binaryCommand[index++] = 0x5D;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETBladeMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes 01 70 33 5C, where 0x5C = 0xFF - (0x70 + 0x33). The reply is checked for 01
        /// F0 in RequestBladeMode.
        /// </summary>
        private bool SendGETBladeMode(SerialPort stream)
        {
            byte[] binaryCommand = new byte[4];

            int index = 0;
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            binaryCommand[index++] = 0x33;

            binaryCommand[index++] = 0x5C;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETBladeMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This uses the constant checksum 0xE1 = 0xFF - 0x1E, so the frame matches the "011ee1"
        /// text payload in SaveConfiguration.
        /// </summary>
        private bool SendSaveConfiguration(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x1E;

            // TLV checksum
            binaryCommand[index++] = 0xE1;

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendSaveConfiguration failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This writes the whole array, so frames handed to it must be sized exactly. The Set*
        /// builders allocate precisely the number of bytes they fill.
        /// </summary>
        private bool SendBinaryCommand(SerialPort stream, byte[] binaryCommand)
        {
            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendBinaryCommand failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds a four-byte frame under tag 01 71 with no length byte: the power byte 0x00
        /// to 0x08, then the checksum. Watt_2 gives 01 71 03, then the checksum 0xFF - (0x71 +
        /// 0x03) = 0x8B.
        /// </summary>
        private bool SendCurrentPowerLevel(SerialPort stream, PowerEnum power)
        {
            byte[] binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x71;

            // TLV value
            switch (power)
            {
                case PowerEnum.Watt_0_1:
                    binaryCommand[index++] = 0x00;
                    break;
                case PowerEnum.Watt_0_5:
                    binaryCommand[index++] = 0x01;
                    break;
                case PowerEnum.Watt_1:
                    binaryCommand[index++] = 0x02;
                    break;
                case PowerEnum.Watt_2:
                    binaryCommand[index++] = 0x03;
                    break;
                case PowerEnum.Watt_4:
                    binaryCommand[index++] = 0x04;
                    break;
                case PowerEnum.Watt_8:
                    binaryCommand[index++] = 0x05;
                    break;
                case PowerEnum.Watt_16:
                    binaryCommand[index++] = 0x06;
                    break;
                case PowerEnum.Watt_25:
                    binaryCommand[index++] = 0x07;
                    break;
                case PowerEnum.Watt_35:
                    binaryCommand[index++] = 0x08;
                    break;
                // An undeclared PowerEnum value returns false before anything is written or any
                // shared state is reset.
                default:
                    {
                        Debug.WriteLine(string.Format("power level not supported: {0}", power));
                        return false;
                    }
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendCurrentPowerLevel failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds a five-byte frame: tag 01 70, the byte 0x49, the mode value from
        /// WirelessModeValues, and the checksum. PCC_FST_9600 maps to 42 (0x2A), giving the
        /// checksum 0xFF - (0x70 + 0x49 + 0x2A) = 0x1C.
        /// </summary>
        private bool SendWirelessMode(SerialPort stream, WirelessModeEnum mode)
        {
            byte[] binaryCommand = new byte[5];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x70;

            // TLV length
            binaryCommand[index++] = 0x49;

            // TLV value
            try
            {
                // A mode with no entry makes the dictionary indexer throw KeyNotFoundException.
                // The catch below turns that into a false return before anything is written.
                binaryCommand[index++] = (byte)WirelessModeValues[mode];
            }
            catch
            {
                Debug.WriteLine(string.Format("Wireless mode not supported: {0}", mode));
                return false;
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendWirelessMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds the three-byte request 01 35, then the checksum 0xFF - 0x35 = 0xCA.
        /// RequestRFBand expects a reply starting 01 B5.
        /// </summary>
        private bool SendGETRFBand(SerialPort stream)
        {
            byte[] binaryCommand = new byte[3];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x35;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETRFBand failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// The repeater type's enum position is the value byte. Repeater1 (2) gives 01 6D 02, then
        /// the checksum 0xFF - 0x6F = 0x90.
        /// </summary>
        private bool SendRepeaterMode(SerialPort stream, RepeaterTypeEnum mode)
        {
            byte[] binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x6D;

            // TLV value
            binaryCommand[index++] = (byte)mode;

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendRepeaterMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This sends the value byte 0x01 for on and 0x00 for off under tag 01 58. The checksums
        /// are 0xA6 for on and 0xA7 for off.
        /// </summary>
        private bool SendRepeaterState(SerialPort stream, bool state)
        {
            byte[] binaryCommand = new byte[4];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x58;

            // TLV value
            if (state)
            {
                binaryCommand[index++] = 0x01;
            }
            else
            {
                binaryCommand[index++] = 0x00;
            }

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendRepeaterState failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// This builds a five-byte frame: tag 01 1A, the delay's low 16 bits with the high byte
        /// first, and the checksum. A delay of 300 becomes 01 2C, and 0x1A + 0x01 + 0x2C = 0x47
        /// gives the checksum 0xB8.
        /// </summary>
        private bool SendRepeaterDelay(SerialPort stream, int delay)
        {
            byte[] binaryCommand = new byte[5];

            int index = 0;
            // TLV tag
            binaryCommand[index++] = 0x01;
            binaryCommand[index++] = 0x1A;

            // TLV value
            binaryCommand[index++] = (byte)((delay >> 8) & 0xFF);
            // Bits above 16 are dropped here, so the radio receives delay modulo 65536.
            binaryCommand[index++] = (byte)(delay & 0xFF);

            // TLV checksum
            binaryCommand[index++] = ComputeChecksum(binaryCommand, index);

            if (stream.IsOpen)
            {
                stream.Write(binaryCommand, 0, binaryCommand.Length);

                myErrorMessage = "";
                myCommandStatus = CommandStatusEnum.Sent;
                myAnswerLength = 0;
                return true;
            }
            else
            {
                Debug.WriteLine("SendRepeaterDelay failed. COM is closed.");
                return false;
            }
        }

        #endregion

    }
}

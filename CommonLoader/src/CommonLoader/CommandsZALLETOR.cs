/*
 * Builds binary configuration frames for a radio, writes them to a serial port and checks the
 * replies, using the answer buffer and status inherited from Commands. Each public Request or
 * Configure method zeroes the buffer, calls a private Send builder, waits through GetAnswer, then
 * checks the reply header before reading fields at fixed offsets. Each builder writes STX, 0x00, a
 * group byte, a fourth byte, a command code, any parameters, a checksum and ETX, then resets the
 * answer count and sets the status to Sent before writing. Get replies must carry 0xA0 at offset 4
 * and the request's command code at offset 5, while Set replies need only 0xA2 at offset 4.
 */
using System;
using System.Diagnostics;
using SerialPortCrossPlatform;
using System.Threading;

namespace CommonLoader
{
    public class CommandsZALLETOR : Commands
    {
        /// <summary>
        /// STX opens every frame at offset 0 and is left out of the checksum, which starts at
        /// offset 1; ETX closes the frame after the checksum.
        /// </summary>
        private const Byte STX = 0x02;
        private const Byte ETX = 0x03;
     

        /// <summary>
        /// Values run without gaps from 0x00 to 0x04; the range check in RequestRadioCapabity
        /// relies on B450 and B220 being the lowest and highest values.
        /// </summary>
        public enum RadioTypesEnum
        {
            B450 = 0x00,
            B900 = 0x01,
            B2400 = 0x02,
            WFI = 0x03,
            B220 = 0x04,
        };

        /// <summary>
        /// Sends command 0x54 and waits up to about one second. On every failure path, type is left
        /// unchanged.
        /// </summary>
        public CommandResultsEnum RequestRadioCapabity(SerialPort serialPort, Boolean isCancel,
                                                       ref RadioTypesEnum type)
        {
            // Zeroing first means leftover bytes from an earlier reply cannot satisfy the header
            // checks below.
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETCommandFocus(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            // Offset 3 is not checked, so only the fixed header, the 0xA0 marker and the echoed
            // 0x54 decide whether the reply is accepted.
            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x54))
                return CommandResultsEnum.BadAnswer;

            // A byte outside 0 to 4 gives BadAnswer even though the header matched, so type never
            // holds an unlisted value.
            if (myAnswer[6] >= (int)RadioTypesEnum.B450 && myAnswer[6] <= (int)RadioTypesEnum.B220)
                type = (RadioTypesEnum)myAnswer[6];
            else
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Unlike the radio type, these values are sent with the 0x80 bit set by
        /// SendSETCountryCode, but they are read back and cast as they arrive.
        /// </summary>
        public enum CountryCodeEnum
        {
            Invalid = 0x00,
            RestOfWorld = 0x01,
            Australia = 0x02,
            USA = 0x03,
            NewZeland = 0x4,
            Canada = 0x05,
            China = 0x06,
            Korea = 0x07,
            Japan = 0x08,
            Europe = 0x09,
            France = 0x0A,
            US_2013 = 0x0B,
        };

        /// <summary>
        /// Sends command 0x3A and takes the country from offset 7, not offset 6 as the other
        /// single-value requests do.
        /// </summary>
        public CommandResultsEnum RequestCountryCode(SerialPort serialPort, Boolean isCancel,
                                                      ref CommandsZALLETOR.CountryCodeEnum countryCode)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETCountryCode(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x3A))
                return CommandResultsEnum.BadAnswer;

            // The cast is not range-checked, so a byte outside the listed codes, including one
            // with 0x80 set, reaches the caller as an unnamed enum value.
            countryCode = (CommandsZALLETOR.CountryCodeEnum)myAnswer[7];

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The reply is accepted on the 0xA2 marker alone, so any Set acknowledgement with the
        /// right header counts as OK; no field confirms the stored code.
        /// </summary>
        public CommandResultsEnum ConfigureCountryCode(SerialPort serialPort, Boolean isCancel,
                                                        CommandsZALLETOR.CountryCodeEnum countryCode)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETCountryCode(serialPort, countryCode))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// These two values are sent with 0x80 added, so 12.5 becomes 0x82 on the wire.
        /// </summary>
        public enum ChannelSpacingEnum
        {
            Spacing_25 = 0x01,
            Spacing_12_5 = 0x02,
        };

        public CommandResultsEnum RequestChannelSpacing(SerialPort serialPort, Boolean isCancel,
                                                        ref CommandsZALLETOR.ChannelSpacingEnum channelSpacing)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETChannelSpacing(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x3C))
                return CommandResultsEnum.BadAnswer;

            // No range check, so a reply byte other than 1 or 2 is returned as an unnamed enum
            // value.
            channelSpacing = (CommandsZALLETOR.ChannelSpacingEnum)myAnswer[6];

            return CommandResultsEnum.OK;

        }

        public CommandResultsEnum ConfigureChannelSpacing(SerialPort serialPort, Boolean isCancel,
                                                        CommandsZALLETOR.ChannelSpacingEnum channelSpacing)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETChannelSpacing(serialPort, channelSpacing))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Sends command 0x35 and reads a single byte, so the returned ID is always between 0 and
        /// 255.
        /// </summary>
        public CommandResultsEnum RequestNetworkID(SerialPort serialPort, Boolean isCancel, ref int networkID)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETNetworkID(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x35))
                return CommandResultsEnum.BadAnswer;

            networkID = (int)myAnswer[6];

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// The ID goes out truncated to one byte by SendSETNetworkID.
        /// </summary>
        public CommandResultsEnum ConfigureNetworkID(SerialPort serialPort, Boolean isCancel, int networkID)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETNetworkID(serialPort, networkID))
                return CommandResultsEnum.SendFailed;

            // A count of 180 allows about 9 seconds, much longer than the 20 (about one second)
            // used by the other requests.
            if (!GetAnswer(isCancel, 180))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Sent as the raw value with no 0x80 bit, unlike country code and channel spacing.
        /// </summary>
        public enum RFPowerLevelEnum
        {
            mW500 = 0x01,
            W_2 = 0x02,
            W_1 = 0x03,
        };

        public CommandResultsEnum RequesRFPowerLevel(SerialPort serialPort, Boolean isCancel,
                                                        ref CommandsZALLETOR.RFPowerLevelEnum power)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETRFPowerLevel(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x2C))
                return CommandResultsEnum.BadAnswer;

            power = (CommandsZALLETOR.RFPowerLevelEnum)myAnswer[6];

            return CommandResultsEnum.OK;
        }

        public CommandResultsEnum ConfigureRFPowerLevel(SerialPort serialPort, Boolean isCancel,
                                                        CommandsZALLETOR.RFPowerLevelEnum power)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETRFPowerLevel(serialPort, power))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Values are 16 bits wide and travel as two bytes, high byte first, so Rover 0x300 goes
        /// out as 0x03 then 0x00.
        /// </summary>
        public enum RadioModeEnum
        {
            Base = 0x0000,
            Rover = 0x300,
            Repeater = 0x100,
        };

        public CommandResultsEnum RequestRadioMode(SerialPort serialPort, Boolean isCancel,
                                                   ref CommandsZALLETOR.RadioModeEnum mode)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETRadioMode(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 0x28))
                return CommandResultsEnum.BadAnswer;

            // Rebuilds the 16-bit mode from offsets 6 and 7, high byte first: bytes 0x01, 0x00
            // give 0x100, which is Repeater. Other pairs are not checked and become unnamed enum
            // values.
            mode = (CommandsZALLETOR.RadioModeEnum)((myAnswer[6] << 8) | myAnswer[7]);

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Sends command 0x0D and, on success, fills the channel number, a 32-bit frequency and the
        /// channel count from one reply.
        /// </summary>
        public CommandResultsEnum RequestCurrentChannel(SerialPort serialPort, Boolean isCancel, ref int channel,
                                                        ref int frequency, ref int totalChannels)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendGETChannel(serialPort))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            // The 13 here is decimal, the same code as the 0x0D written by SendGETChannel.
            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA0 &&
                myAnswer[5] == 13))
                return CommandResultsEnum.BadAnswer;

            channel = (int)myAnswer[6];
            // Offsets 7 to 10 form a big-endian 32-bit value. For example, 0x00, 0x01, 0x86, 0xA0
            // give 100000. A first byte of 0x80 or more shifts into the sign bit and gives a
            // negative int.
            frequency = myAnswer[7] << 24;
            frequency += (myAnswer[8] << 16);
            frequency += (myAnswer[9] << 8);
            frequency += myAnswer[10];

            totalChannels = myAnswer[11];

            return CommandResultsEnum.OK;
        }

        public CommandResultsEnum ConfigureRadioMode(SerialPort serialPort, Boolean isCancel,
                                                     CommandsZALLETOR.RadioModeEnum mode)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETRadioMode(serialPort, mode))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }
        
        /// <summary>
        /// The codes are not contiguous; 0x02 has no name.
        /// </summary>
        public enum ProtocolEnum
        {
            Unknow = 0x00,
            KEA = 0x01,
            ATS = 0x03,
            KEA2 = 0x04,
            IP = 0x05,
            UTS = 0x06,
        };

        public CommandResultsEnum ConfigureProtocol(SerialPort serialPort, Boolean isCancel,
                                                     CommandsZALLETOR.ProtocolEnum protocol)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendSETProtocol(serialPort, protocol))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 20))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Sends the two bytes as given and allows about 4 seconds (80 polls) for the
        /// acknowledgement.
        /// </summary>
        public CommandResultsEnum ConfigureSRLWrappingSettings(SerialPort serialPort, Boolean isCancel, byte packetTo,
                                                               byte packetFrom)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;
            
            if (!SendSETWrappingSettings(serialPort, packetTo, packetFrom))
                return CommandResultsEnum.SendFailed;

            if (!GetAnswer(isCancel, 80))
                return CommandResultsEnum.NoAnswer;

            if (!(myAnswer[0] == STX &&
                myAnswer[1] == 0x00 &&
                myAnswer[2] == 0x77 &&
                myAnswer[4] == 0xA2))
                return CommandResultsEnum.BadAnswer;

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// No reply is awaited. The method returns OK whenever the frame was written, after a fixed
        /// 10-second pause.
        /// </summary>
        public CommandResultsEnum Reset(SerialPort serialPort, Boolean isCancel)
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            if (!SendReset(serialPort))
                return CommandResultsEnum.SendFailed;

            // Blocks the calling thread for the whole 10 seconds; isCancel is not consulted during
            // it.
            Thread.Sleep(10000);

            return CommandResultsEnum.OK;
        }

        /// <summary>
        /// Frame sent: 0x02 0x00 0x77 0x01 0x54, a checksum of 0xCC (0x00+0x77+0x01+0x54), then
        /// 0x03.
        /// </summary>
        private Boolean SendGETCommandFocus(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x54;
            // When the checksum is computed, inx is 5, which is the index of the checksum slot
            // itself, so only bytes before it have been filled.
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                // The count and status are reset before Write. A reply read as soon as the bytes
                // leave then lands at offset 0, and Received is not later overwritten with Sent.
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETCommandFocus failed. COM is closed.");
                return false;
            }
        }

        private Boolean SendGETCountryCode(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x3A;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETCountryCode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// The code goes out with 0x80 set after a 0x00 byte, so USA (0x03) is written as 0x00,
        /// 0x83.
        /// </summary>
        private Boolean SendSETCountryCode(SerialPort stream, CommandsZALLETOR.CountryCodeEnum countryCode)
        {
            Byte[] binaryCommand = new Byte[9];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x03;
            binaryCommand[inx++] = 0x3B;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = (Byte)((Byte)countryCode | 0x80);
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETCountryCode failed. COM is closed.");
                return false;
            }
        }

        private Boolean SendGETChannelSpacing(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x3C;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETChannelSpacing failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Spacing_25 (0x01) is written as 0x81 and Spacing_12_5 as 0x82.
        /// </summary>
        private Boolean SendSETChannelSpacing(SerialPort stream, CommandsZALLETOR.ChannelSpacingEnum channelSpacing)
        {
            Byte[] binaryCommand = new Byte[8];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x02;
            binaryCommand[inx++] = 0x3D;
            binaryCommand[inx++] = (Byte)((int)(channelSpacing)  | 0x80);
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETChannelSpacing failed. COM is closed.");
                return false;
            }
        }

        private Boolean SendGETNetworkID(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x35;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETNetworkID failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// The cast keeps only the low 8 bits, so an id of 300 is sent as 44. The 0x01 that follows
        /// is fixed.
        /// </summary>
        private Boolean SendSETNetworkID(SerialPort stream, int id)
        {
            Byte[] binaryCommand = new Byte[9];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x03;
            binaryCommand[inx++] = 0x34;
            binaryCommand[inx++] = (Byte)id;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETNetworkID failed. COM is closed.");
                return false;
            }
        }

        private Boolean SendGETRFPowerLevel(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x2C;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETRFPowerLevel failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Power is written as its raw enum value, 0x01 to 0x03.
        /// </summary>
        private Boolean SendSETRFPowerLevel(SerialPort stream, CommandsZALLETOR.RFPowerLevelEnum power)
        {
            Byte[] binaryCommand = new Byte[8];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x02;
            binaryCommand[inx++] = 0x2D;
            binaryCommand[inx++] = (Byte)power;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETRFPowerLevel failed. COM is closed.");
                return false;
            }
        }

        private Boolean SendGETRadioMode(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x28;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETRadioMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// The mode is split high byte then low byte, matching how RequestRadioMode rebuilds it.
        /// </summary>
        private Boolean SendSETRadioMode(SerialPort stream, CommandsZALLETOR.RadioModeEnum mode)
        {
            Byte[] binaryCommand = new Byte[9];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x03;
            binaryCommand[inx++] = 0x29;
            binaryCommand[inx++] = (Byte)(((int)mode & 0xFF00) >> 8);
            binaryCommand[inx++] = (Byte)((int)mode & 0x00FF);
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETRadioMode failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Uses group byte 0x84 instead of 0x77. The first port byte is portA when state is true
        /// and portB otherwise, and the second is always portB. highBits is OR-ed into both, so
        /// portA 0x01, portB 0x02 and highBits 0x10 with state true give 0x11, 0x12.
        /// </summary>
        private Boolean SendSETPipe(SerialPort stream, Boolean state, Byte portA, Byte portB, Byte highBits = 0)
        {
            Byte[] binaryCommand = new Byte[8];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x84;
            binaryCommand[inx++] = 0x02;

            if (state)
                binaryCommand[inx++] = ((byte)(portA | highBits));
            else
                binaryCommand[inx++] = ((byte)(portB | highBits));

            binaryCommand[inx++] = ((byte)(portB | highBits));
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETPipe failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Command 0x0D is followed by a fixed 0x01 parameter, while the fourth byte stays 0x01 as
        /// in the parameterless requests.
        /// </summary>
        private Boolean SendGETChannel(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[8];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x0D;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;
            
            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendGETChannel failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// The protocol goes out as its raw enum value.
        /// </summary>
        private Boolean SendSETProtocol(SerialPort stream, CommandsZALLETOR.ProtocolEnum protocol)
        {
            Byte[] binaryCommand = new Byte[8];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x02;
            binaryCommand[inx++] = 0x53;
            binaryCommand[inx++] = (Byte)protocol;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETProtocol failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// packetTo and packetFrom are written unchanged, in that order, under command 0x86.
        /// </summary>
        private Boolean SendSETWrappingSettings(SerialPort stream, Byte packetTo, byte packetFrom)
        {
            Byte[] binaryCommand = new Byte[9];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x03;
            binaryCommand[inx++] = 0x86;
            binaryCommand[inx++] = packetTo;
            binaryCommand[inx++] = packetFrom;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendSETWrappingSettings failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Command 0x09 with no parameters; Reset does not read any reply to it.
        /// </summary>
        private Boolean SendReset(SerialPort stream)
        {
            Byte[] binaryCommand = new Byte[7];
            int inx = 0;

            binaryCommand[inx++] = STX;
            binaryCommand[inx++] = 0x00;
            binaryCommand[inx++] = 0x77;
            binaryCommand[inx++] = 0x01;
            binaryCommand[inx++] = 0x09;
            binaryCommand[inx++] = ComputeChecksum(binaryCommand, inx);
            binaryCommand[inx++] = ETX;

            if (stream.IsOpen)
            {
                myAnswerLength = 0;
                myCommandStatus = CommandStatusEnum.Sent;
                stream.Write(binaryCommand, 0, binaryCommand.Length);
                myErrorMessage = "";
                return true;
            }
            else
            {
                Debug.WriteLine("SendReset failed. COM is closed.");
                return false;
            }
        }

        /// <summary>
        /// Adds bytes from index 1 through index length inclusive and keeps the low 8 bits after
        /// each step, which is the same as the sum modulo 256. Callers pass the index of the
        /// still-zero checksum slot, so that last addition contributes nothing. For example, 0x00,
        /// 0x77, 0x01, 0x54 add up to 0xCC.
        /// </summary>
        private Byte ComputeChecksum(byte[] binaryCommand, int length)
        {
            int s;
            UInt16 sum = 0;

            s = 1;
            sum = 0;

            while (s <= length)
            {
                sum += binaryCommand[s];
                // Masking after every addition keeps sum within one byte, so the result is the
                // same no matter how many bytes are summed.
                sum = (UInt16)(sum & 0xFF);
                s = s + 1;
            }
            return (byte)sum;
        }
    }
}

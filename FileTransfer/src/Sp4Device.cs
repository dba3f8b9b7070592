/*
 * Implements the device operations for a family of receivers reached over an asynchronous
 * connection, turning each operation into a request object that sends a text command and parses
 * the reply. Each operation comes in two halves: an Async method that builds the request, and a
 * matching method that reads the finished request back into drives, files, blocks or identity.
 * Identification sets Name, which later picks the display name and which removable drive is
 * queried and listed. Remote paths are split into a drive digit and a file or folder part before
 * they go into commands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class Sp4Device : Device
    {
        public const string SP80_DeviceName = "SP80";
        public const string MB1_DeviceName = "MB1";
        public const string SP60_DeviceName = "SP60";
        public const string MB2_DeviceName = "MB2";
        public const string SMAX_DeviceName = "SMAX";
        public const string SP90M_DeviceName = "SP90M";
        public const string R4S_DeviceName = "R4S";
        public const string MPS865_DeviceName = "MPS865";
        public const string FAZA2_DeviceName = "FAZA2";
        public const string SPS785_DeviceName = "SPS785";
        public const string R4SLE_DeviceName = "R4SLE";
        public const string SP85_DeviceName = "SP85";

        /// <summary>
        /// Drive identifiers as sent in commands and used as the drive part of remote paths.
        /// </summary>
        public static class MemoryType
        {
            public const string Internal_User_Data = "0";
            public const string SD_Card = "1";
            public const string USB_Memory = "2";
            public const string Internal_Log_File = "3";
        }

        /// <summary>
        /// One file-get request is reused for every block read, so each GetFileBlockAsync call
        /// resets and returns the same object.
        /// </summary>
        Sp4FileGetRequest _fileGetRequest = null;

        public Sp4Device(AsyncConnection connection)
            : base("SP4", connection)
        { }

        #region Device
        public override string ActualName
        {
            get
            {
                // Maps the identified product code to a display name; codes not listed come back
                // unchanged.
                switch (Name)
                {
                    case SP80_DeviceName:
                        return SP80_DeviceName;
                    case SP60_DeviceName:
                        return SP60_DeviceName;
                    case MB1_DeviceName:
                        return "MB-One";
                    case MB2_DeviceName:
                        return "MB-Two";
                    case SMAX_DeviceName:
                        return "S-Max GEO";
                    case SP90M_DeviceName:
                        return "SP90m";
                    case R4S_DeviceName:
                        return "R4s";
                    case MPS865_DeviceName:
                        return MPS865_DeviceName;
                    case FAZA2_DeviceName:
                        return FAZA2_DeviceName;
                    case SPS785_DeviceName:
                        return SPS785_DeviceName;
                    case R4SLE_DeviceName:
                        return "R4s LE";
                    case SP85_DeviceName:
                        return SP85_DeviceName;
                    default:
                        return Name;
                }
            }
        }

        public override string GetLocalizableFilePathName(string pathName)
        {
            string driveName;
            string filePath;
            SplitFilePath(pathName, out driveName, out filePath, FilePathStyle.Unspecified);
            // Drive digits 0 to 3 become a label wrapped in @ markers placed before the file part;
            // any other drive returns pathName unchanged.
            switch (driveName)
            {
                case "0":
                    return "@Internal Memory@" + filePath;
                case "1":
                    return "@SD Card@" + filePath;
                case "2":
                    return "@USB Memory@" + filePath;
                case "3":
                    return "@Log Files@" + filePath;
                default:
                    return pathName;
            }
        }

        public override AsyncRequest GetIdentificationAsync()
        {
            AsyncRequest request = new Sp4IdentificationRequest(Connection);
            return request;
        }

        public override bool GetIdentification(AsyncRequest request)
        {
            var response = request as Sp4IdentificationRequest;
            // A reply without a product name counts as unidentified and leaves Name and
            // SerialNumber as they were.
            if (response != null && !string.IsNullOrEmpty(response.ProductName))
            {
                LogFile.Default.WriteLine("Device: Identified: Product: {0}: S/N: {1}", response.ProductName, response.SerialNumber);
                // The Name set here decides ActualName and which removable drive GetDriveListAsync
                // and GetDriveList use.
                Name = response.ProductName;
                SerialNumber = response.SerialNumber;
                return true;
            }
            else
            {
                LogFile.Default.WriteLine("Device: Not Identified");
                return false;
            }
        }

        public override AsyncRequest GetDriveListAsync()
        {
            string memoryType = null;
            // SP80 and SP85 query SD card status; every other name, listed or not, queries USB
            // memory.
            switch (Name)
            {
                case SP80_DeviceName:
                case SP85_DeviceName:
                    memoryType = MemoryType.SD_Card;
                    break;
                case MB1_DeviceName:
                case SP60_DeviceName:
                case MB2_DeviceName:
                case SMAX_DeviceName:
                case SP90M_DeviceName:
                case R4S_DeviceName:
                case MPS865_DeviceName:
                case FAZA2_DeviceName:
                case SPS785_DeviceName:
                case R4SLE_DeviceName:
                    memoryType = MemoryType.USB_Memory;
                    break;
                default:
                    memoryType = MemoryType.USB_Memory;
                    break;
            }
            AsyncRequest request = new Sp4FileStatusRequest(Connection, memoryType);
            return request;
        }

        public override List<RemoteDriveInfo> GetDriveList(AsyncRequest request)
        {
            var result = new List<RemoteDriveInfo>();
            // The internal data and log drives are always listed; the removable drive is added
            // only when the status reply reports memory.
            var intDrive = new RemoteDriveInfo(this, RemoteDriveTypeEnum.Fixed, MemoryType.Internal_User_Data);
            var logDrive = new RemoteDriveInfo(this, RemoteDriveTypeEnum.Fixed, MemoryType.Internal_Log_File);
            var sdDrive = new RemoteDriveInfo(this, RemoteDriveTypeEnum.Removable, MemoryType.SD_Card);
            var usbDrive = new RemoteDriveInfo(this, RemoteDriveTypeEnum.Removable, MemoryType.USB_Memory);

            result.Add(intDrive);
            result.Add(logDrive);

            var response = request as Sp4FileStatusRequest;
            // TotalMemory above zero means the queried medium is present; a failed or empty reply
            // leaves only the two fixed drives. The name groups match those in GetDriveListAsync,
            // but an unlisted name adds no removable drive.
            if ((response != null) && (response.TotalMemory > 0))
            {
                switch (Name)
                {
                    case SP80_DeviceName:
                    case SP85_DeviceName:
                        result.Add(sdDrive);
                        break;
                    case MB1_DeviceName:
                    case SP60_DeviceName:
                    case MB2_DeviceName:
                    case SMAX_DeviceName:
                    case SP90M_DeviceName:
                    case R4S_DeviceName:
                    case MPS865_DeviceName:
                    case FAZA2_DeviceName:
                    case SPS785_DeviceName:
                    case R4SLE_DeviceName:
                        result.Add(usbDrive);
                        break;
                }
            }

            return result;
        }

        public override AsyncRequest GetFileListAsync(string pathName)
        {
            string driveName;
            string folderName;
            SplitFilePath(pathName, out driveName, out folderName, FilePathStyle.Unix);
            AsyncRequest request;
            // An empty folder part selects the drive-only listing command.
            if (String.IsNullOrEmpty(folderName))
            {
                request = new Sp4FileListRequest(Connection, driveName);
            }
            else
            {
                request = new Sp4FileListRequest(Connection, driveName, folderName);
            }
            return request;
        }

        public override List<RemoteFileInfo> GetFileList(AsyncRequest request)
        {
            // A request of another type yields an empty list rather than an error.
            var response = request as Sp4FileListRequest;
            if (response != null)
            {
                return response.GetFileList(this);
            }
            else
            {
                return new List<RemoteFileInfo>();
            }
        }

        public override AsyncRequest GetFileBlockAsync(string pathName, long startPosition)
        {
            string driveName;
            string fileName;
            SplitFilePath(pathName, out driveName, out fileName, FilePathStyle.Unix);

            // The first call creates the request; later calls reinitialize it, which also changes
            // any reference returned earlier.
            if (_fileGetRequest == null)
            {
                _fileGetRequest = new Sp4FileGetRequest(Connection, driveName, fileName, startPosition);
            }
            else
            {
                _fileGetRequest.Initialize(driveName, fileName, startPosition);
            }

            return _fileGetRequest;
        }

        public override bool GetFileBlock(AsyncRequest request, out Stream remoteStream, out long offset, out long length, out bool endOfFile)
        {
            offset = 0;
            length = 0;
            endOfFile = false;

            // Set before the try so the caller gets the stream even when validation fails.
            remoteStream = request.ResponseStream;

            try
            {
                var fget = request as Sp4FileGetRequest;

                // The request rebuilt the frame as 2 length bytes, 1 flag byte and 4 position
                // bytes, so DataOffset is 7 and the data follows.
                offset = fget.DataOffset;
                length = fget.DataLength;

                var reader = new BinaryReader(fget.ResponseStream);
                // The request leaves the stream positioned after its writes, so it must be rewound
                // before the frame is read back.
                fget.ResponseStream.Seek(0, SeekOrigin.Begin);
                var frame = reader.ReadBytes(fget.DataOffset + fget.DataLength); // Sentence
                // The checksum is the byte sum modulo 256 of header and data. For example, bytes
                // 0x00, 0x05, 0x01, 0xFF sum to 0x105 and wrap to 0x05.
                var checksum = frame.Aggregate((byte)0, (check, next) => check += next); // Calculated checksum
                var checksum_frame = reader.ReadByte(); // Checksum received

                if (checksum_frame != checksum)
                {
                    LogFile.Default.WriteLine("Device: Get file block: Bad checksum: {0:X2}: Expected checksum: {1:X2}", checksum, checksum_frame);
                    return false;
                }

                // The block is the last one when flag bit 0 is clear or when it is shorter than
                // the requested size, for example 1000 bytes against 32768.
                endOfFile = (((fget.Flags & 0x01) == 0) || (length < fget.DownloadSize));
            }
            catch (Exception e)
            {
                // Any failure, including a request of another type, whose null cast throws here,
                // reports false.
                LogFile.Default.WriteLine("Device: Get file block: Failed: {0}", e.Message);
                return false;
            }

            return true;
        }

        public override AsyncRequest DeleteFileAsync(string pathName)
        {
            string driveName;
            string folderName;
            string fileName;
            // Folder and file are split separately; with no folder part, the three-argument
            // constructor sends an empty folder field.
            SplitFilePath(pathName, out driveName, out folderName, out fileName, FilePathStyle.Unix);
            AsyncRequest request;
            if (string.IsNullOrEmpty(folderName))
            {
                request = new Sp4FileDeleteRequest(Connection, driveName, fileName);
            }
            else
            {
                request = new Sp4FileDeleteRequest(Connection, driveName, folderName, fileName);
            }
            return request;
        }

        public override AsyncRequest OpenFileAsync(string pathName, bool createNew, out long preferredBlockLength)
        {
            string driveName;
            string fileName;
            SplitFilePath(pathName, out driveName, out fileName, FilePathStyle.Unix);

            // Writers are asked to send blocks of 32768 bytes.
            preferredBlockLength = 32768;
            AsyncRequest request = new Sp4FileWriteRequest(Connection, driveName, fileName, createNew);
            return request;
        }

        public override AsyncRequest CloseFileOnCancelAsync(string pathName, long offset)
        {
            string driveName;
            string fileName;
            SplitFilePath(pathName, out driveName, out fileName, FilePathStyle.Unix);

            // Cancelling sends a write of length 0, marked as end of file, at the given offset,
            // carrying a zero-filled 1024-byte buffer.
            byte[] emptyBlock = new byte[1024];

            AsyncRequest request = new Sp4FileWriteRequest(Connection, driveName, fileName, emptyBlock, offset, 0, true);
            return request;
        }

        public override AsyncRequest WriteFileBlockAsync(string pathName, byte[] data, long offset, long length, bool endOfFile)
        {
            string driveName;
            string fileName;
            SplitFilePath(pathName, out driveName, out fileName, FilePathStyle.Unix);

            AsyncRequest request = new Sp4FileWriteRequest(Connection, driveName, fileName, data, offset, length,
                endOfFile);
            return request;
        }
        #endregion //Device

        #region Internal
        public static string CheckResponse(string source)
        {
            // Default form for replies that begin with $PASHR and end their body at the asterisk
            // before the checksum.
            return CheckResponse(source, "$PASHR", "*");
        }

        public static string CheckResponse(string source, string begin, string end)
        {
            // Returns the first sentence from begin up to, but not including, end whose two hex
            // digits after end match its XOR checksum, compared case-insensitively; returns null
            // when none does. For example, with begin "$AB" and end "*", "$AB*03" gives "$AB",
            // since 'A' 0x41 XOR 'B' 0x42 is 0x03.
            if (source.Length == 0) return null;

            // Find sentence start
            int start = source.IndexOf(begin);
            if (start == -1) return null;

            int offset = start + begin.Length;

            // Look for possible sentences inside the source string
            while (true)
            {
                // Find sentence end
                int stop = source.IndexOf(end, offset);
                if (stop == -1) return null;

                // Calculate checksum of sentence
                string sentence = source.Substring(start, stop - start);
                // Needs two characters after end; a reply cut off inside the checksum returns
                // null.
                if ((stop + end.Length + 2) > source.Length) return null;

                string checksum = source.Substring((stop + end.Length), 2);
                // The leading character, the $ for the default begin, is left out of the checksum.
                string checksum_calc = GetCheckSum(sentence.Substring(1)).ToString("X2");

                // Compare versus transmission
                if (String.Compare(checksum_calc, checksum, true) == 0) return sentence; // Pass sentence if matches

                // On a mismatch the search moves to the next end marker while keeping the same
                // start, so the candidate sentence grows to include the earlier marker.
                offset = stop + end.Length;
            }
        }

        protected static byte GetCheckSum(string source)
        {
            byte checksum = 0;

            // XOR of each character, kept to its low 8 bits by the cast.
            foreach (char c in source)
            {
                checksum = (byte)(checksum ^ c);
            }
            return checksum;
        }

        #endregion
    }
}

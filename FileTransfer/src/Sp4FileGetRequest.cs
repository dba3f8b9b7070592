/*
 * Fetches one block of a remote file and stores it in a compact binary frame for
 * Sp4Device.GetFileBlock to validate. Initialize fills every field and a fresh ResponseStream, so
 * one object can be reused for successive blocks. When the response arrives, the reply is parsed
 * from the connection input in order: ACK or NAK text, the GET header, a big-endian length, a flag
 * byte, a big-endian position, the data and a checksum byte. Failures and timeouts are logged and
 * flagged, and the base handler always runs.
 */
using System;
using System.IO;
using System.Linq;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class Sp4FileGetRequest : AsyncRequest
    {
        public Sp4FileGetRequest(AsyncConnection connection, string driveName, string fileName, long startPosition)
            : base(connection)
        {
            Initialize(driveName, fileName, startPosition);
        }

        public void Initialize(string driveName, string fileName, long startPosition)
        {
            DriveName = driveName;
            FileName = fileName;
            StartPosition = startPosition;
            // Each request asks for 0x8000 (32768) bytes from StartPosition; the size appears
            // twice in the command.
            DownloadSize = 0x8000; // 32KB Large binary transfer
            Command = string.Format("$PASHS,FIL,GET,{0},{1},{2},{3},{4}", FileName, DriveName, StartPosition, DownloadSize, DownloadSize);
            ResponseStream = new MemoryStream(0x10000); //65,536 64k Buffer size
            BinaryCommand = new byte[0];
            DataLength = 0;
            DataOffset = 0;
            Flags = 0;
            FilePosition = 0;
            CheckSum = 0;
            Failed = false;
            TimedOut = false;
            FilWriteError = 0;
            RequestTimeOut = 6000;
        }

        public string DriveName { get; private set; }
        public string FileName { get; private set; }
        public long StartPosition { get; private set; }
        public int DownloadSize { get; private set; }
        public int DataLength { get; private set; } //Byte size
        public int DataOffset { get; private set; }
        public byte Flags { get; private set; }
        public long FilePosition { get; private set; }
        public byte CheckSum { get; private set; }

        protected override void OnAsyncResponseReceived()
        {
            try
            {
                if (!Connection.IsOpen || Failed)
                {
                    return;
                }
                var reader = new BinaryReader(Connection.InputStream);
                reader.SetTimeout(4000); //4 Seconds is plenty of time

                var index1 = reader.SeekForStrings("$PASHR,ACK*3D", "$PASHR,NAK*30");
                if (index1 == 1) // NAK
                {
                    LogFile.Default.WriteLine("File get request: NAK: Command: {0}", Command);
                    Failed = true;
                    return;
                }

                reader.SeekForString("$PASHR,FIL,GET,");
                reader.WaitForBytes(2);
                // C# evaluates operands left to right, so the first byte read is the high byte;
                // for example, 0x80 then 0x00 gives 32768.
                DataLength = reader.ReadByte() * 0x100 + reader.ReadByte();
                reader.WaitForBytes(1);
                Flags = reader.ReadByte();
                reader.WaitForBytes(4);
                // Reversing before BitConverter treats the four bytes as big-endian on a
                // little-endian machine.
                FilePosition = BitConverter.ToInt32(reader.ReadBytes(4).Reverse().ToArray(), 0);

                // A reply for another offset is rejected, so blocks cannot land at the wrong place
                // in the file.
                if (FilePosition != StartPosition) // Bad file position
                {
                    LogFile.Default.WriteLine("File get request: Wrong file position: Command: {0} Expected position: {1} Received position: {2}", Command, StartPosition, FilePosition);
                    Failed = true;
                    return;
                }

                reader.WaitForBytes(DataLength);
                var data = reader.ReadBytes(DataLength);
                reader.WaitForBytes(1);
                CheckSum = reader.ReadByte();

                var writer = new BinaryWriter(ResponseStream);
                // The frame is rewritten big-endian; casting 32768 to short gives -32768, whose
                // bytes are still 0x80, 0x00.
                writer.Write(BitConverter.GetBytes((short)DataLength).Reverse().ToArray());
                writer.Write(Flags);
                writer.Write(BitConverter.GetBytes((int)FilePosition).Reverse().ToArray());
                writer.Write(data);
                writer.Write(CheckSum);

                // Data starts after 2 length bytes, 1 flag byte and 4 position bytes.
                DataOffset = 7;
            }
            catch (TimeoutException)
            {
                LogFile.Default.WriteLine("File get request: Timed out: Command: {0}", Command);
                Failed = TimedOut = true;
            }
            catch (Exception e)
            {
                LogFile.Default.WriteLine("File get request: Failed: {0} Command: {1}", e.Message, Command);
                Failed = true;
            }
            finally
            {
                base.OnAsyncResponseReceived();
            }
        }
    }
}

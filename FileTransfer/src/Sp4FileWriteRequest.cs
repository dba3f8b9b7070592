using SerialPortCrossPlatform;
using GarviRo.Diagnostics;
using System;
using System.IO;
using System.Text;

namespace FileTransfer
{
	/// <summary>
	/// Builds one file-write command for the receiver: either an open request or a single
	/// checksummed binary data block, then waits for the matching $PASHR,FIL,WRT reply.
	/// </summary>
	public class Sp4FileWriteRequest : AsyncRequest
	{
		public const long PREFERRED_BLOCK_LENGTH = 0x8000;
		public Sp4FileWriteRequest(AsyncConnection connection, string driveName, string fileName, bool createNew) : base(connection)
		{
			DriveName = driveName;
			FileName = fileName;
			// The last field is 0 when createNew is true and 1 otherwise.
			Command = (string.Format("$PASHS,FIL,WRT,OPN,{0},{1},{2}", new object[] { DriveName, FileName, createNew ? 0 : 1}));
			ResponseStream = new MemoryStream(255);
		}

        /// <summary>
		/// This constructor is used to write a block of a file to a selected drive.
		/// </summary>
		/// <param name="connection">Async connection object</param>
		/// <param name="driveName">Name of the drive.</param>
		/// <param name="fileName">File name.</param>
		/// <param name="data">Byte array of the data to be sent.</param>
		/// <param name="offset">This is the offset to the next block to be sent. For a file that is being sent one block at a time, the
		/// offset is the total number of bytes of all of the previous blocks sent.</param>
		/// <param name="length">The number of bytes to be sent. For any blocks except the last, the full block size is 32768 bytes.</param>
		/// <param name="endOfFile">True if this block will end the file transfer.</param>
		public Sp4FileWriteRequest(AsyncConnection connection, string driveName, string fileName, byte[] data, long offset, long length, bool endOfFile) : base(connection)
		{
			DriveName = driveName;
			FileName = fileName;
			
			// 29 extra bytes are the 19-byte ASCII header, 7 bytes of length, end flag and offset,
			// one checksum byte and CR LF; for example a 32768-byte block gives 32797 bytes.
			BinaryCommand = new byte[length + 29];
			
            string str = "$PASHS,FIL,WRT,DAT,";
			
            var cmd = Encoding.ASCII.GetBytes(str);
			int bytePtr;
			for (bytePtr = 0; bytePtr < cmd.Length; bytePtr++)
			{
				BinaryCommand[bytePtr] = cmd[bytePtr];
			}
			
            // Length goes out big-endian in two bytes, so only the low 16 bits survive; 0x8000
            // becomes 0x80 0x00.
            BinaryCommand[bytePtr++] = (byte)(length >> 8 & 0xff);
			BinaryCommand[bytePtr++] = (byte)(length & 0xff);
			// The flag byte is 0 on the final block and 1 on every other block.
			BinaryCommand[bytePtr++] = (byte)(endOfFile ? 0 : 1);
			// Offset is sent big-endian in four bytes; values above 32 bits lose their high part.
			BinaryCommand[bytePtr++] = (byte)(offset >> 24 & 0xff);
			BinaryCommand[bytePtr++] = (byte)(offset >> 16 & 0xff);
			BinaryCommand[bytePtr++] = (byte)(offset >> 8 & 0xff);
			BinaryCommand[bytePtr++] = (byte)(offset & 0xff);
            
			for (var dataPtr = 0; dataPtr < length; dataPtr++)
			{
				BinaryCommand[bytePtr++] = data[dataPtr];
			}
			
			byte checksum = 0;
			// The checksum starts after the ASCII header, so it covers length, flag, offset and
			// data, summed modulo 256.
			for (int i = cmd.Length; i < bytePtr; i++)
			{
				checksum = (byte)(checksum + BinaryCommand[i]);
			}

			BinaryCommand[bytePtr++] = checksum;
			BinaryCommand[bytePtr++] = 13;
			BinaryCommand[bytePtr++] = 10;
			ResponseStream = new MemoryStream(255);
		}

		public string DriveName { get; private set; }
		public string FileName { get; private set; }

        protected override void OnAsyncResponseReceived()
		{
			try
			{
				if (Connection.IsOpen && !Failed)
				{
					int matchIndex = 0;
					int bytesRead = 0;
					int totalRead = 0;
					int bufLen = 1024;
					byte[] buf = new byte[1024];
					StreamReader sr = null;
					string str;
					string match = "$PASHR,FIL,WRT,";
					int retries = 5;
					Failed = false;
					bool acknowledged = false;
					do
					{
						int myRetries = retries;
						// Each read gets up to five tries on timeout; the fifth timeout is
						// rethrown and ends in the outer catch.
						while (myRetries > 0)
						{
							try
							{
								bytesRead = Connection.InputStream.Read(buf, 0, bufLen);
								myRetries = 0;
							}
							catch (TimeoutException e)
							{
								LogFile.Default.WriteLine("File write request: Read failed: {0} Command: {1} Bytes read: {2} Retry: {3}", e.Message, this.Command, totalRead, myRetries);
								if (--myRetries == 0)
								{
									throw;
								}
							}
						}
						totalRead += bytesRead;
						ResponseStream.Seek(0L, SeekOrigin.End);
						for (int i = 0; i < bytesRead; i++)
						{
							ResponseStream.WriteByte(buf[i]);
						}
						// The whole accumulated buffer is re-read on every pass, so a reply split
						// across reads is matched once its line feed arrives.
						ResponseStream.Seek(0L, SeekOrigin.Begin);
						sr = new StreamReader(ResponseStream);
						str = sr.ReadToEnd();
						matchIndex = str.IndexOf(match);
						// Only a complete line after the prefix is judged; otherwise the loop
						// keeps reading.
						if (matchIndex != -1 && str.IndexOf('\n', matchIndex) != -1)
						{
							if (str.Contains(string.Format("{0}0", match)))
							{
                                acknowledged = true;
                            }
							else if (str.Contains(string.Format("{0}11", match)))
							{
								Failed = true;
                                FilWriteError = (int)FileTransfer.FilCmdStat.Busy;
							}
							else if (str.Contains(string.Format("{0}8", match)))
							{
								Failed = true;
								FilWriteError = (int)FileTransfer.FilCmdStat.Busy;
							}
							else
							{
								Failed = true;
								string[] fields = str.Split(new char[] { ',', '*' });
								// A well-formed error reply splits into five fields on commas and
								// the asterisk, with the code in the fourth.
								if (fields.Length == 5)
								{
									FilWriteError = Convert.ToInt32(fields[3]);
								}
								else
								{
									FilWriteError = (int)FileTransfer.FilCmdStat.UnexpectedRSP;
								}
							}
						}
					} while ((!acknowledged && !Failed));
                }
			}
			catch (Exception ex)
			{
				// Any exception, including a final read timeout, is reported as SP4Locked.
				FilWriteError = (int)FileTransfer.FilCmdStat.SP4Locked;
				Failed = true;
				if (ex is TimeoutException)
				{
					TimedOut = true;
				}
			}
			finally
			{
				base.OnAsyncResponseReceived();
			}
		}

	}
}

/*
 * Identifies the connected receiver by running a chain of text queries and parsing each reply as
 * it arrives. The constructor queues the RID and PRT queries, and OnAsyncResponseReceived handles
 * the reply to whichever request is running: RID fills ProductName and SerialNumber, and PRT fills
 * PortName. Only after PRT decodes does it append an OUT,OFF command for that port, whose reply
 * must be a plain acknowledgement. Any step that fails sets Failed, and each reply is logged.
 */
using SerialPortCrossPlatform;
using GarviRo.Diagnostics;
using System;
using System.IO;
using System.Threading;

namespace FileTransfer
{
	internal class Sp4IdentificationRequest : AsyncRequestChain
	{
		public Sp4IdentificationRequest(AsyncConnection connection) : base(connection)
		{
			Add(new string[] { PASHQ_RID });
			Add(new string[] { PASHQ_PRT });
			ProductName = string.Empty;
			SerialNumber = string.Empty;
			PortName = string.Empty;
			ResponseStream = new MemoryStream();
			RequestTimeOut = 6000;
		}


		private string PASHQ_RID
		{
			get
			{
				return "$PASHQ,RID";
			}
		}

		private string PASHQ_PRT
		{
			get { return "$PASHQ,PRT"; }
		}

		private string PASHS_OUT_OFF
		{
			get { return string.Format("$PASHS,OUT,{0},OFF", PortName); }
		}

		override protected void OnAsyncResponseReceived()
		{
			string response = string.Empty;
			// The stream is emptied first so each reply in the chain is parsed on its own rather
			// than appended to the previous one.
			ResponseStream.SetLength(0);
			try
			{
				if (Connection.IsOpen && !Failed)
				{
					Thread.Sleep(200); // wait for the response (200 ms)
					byte[] buf = new byte[4096];
					int bytesRead = Connection.InputStream.Read(buf, 0, 4096);
					// Zero bytes after the pause counts as no reply and fails the step; the early
					// returns still reach the log line in the finally block.
					if (bytesRead == 0)
					{
						Failed = true;
						return;
					}
					for (int i = 0; i < bytesRead; i++)
					{
						System.Diagnostics.Trace.Write((char)buf[i]);
						ResponseStream.WriteByte(buf[i]);
					}
					ResponseStream.Seek(0L, SeekOrigin.Begin);
					var sr = new StreamReader(ResponseStream);
					response = sr.ReadToEnd().TrimEnd('\r', '\n');
					if (response.Contains("NAK"))
					{
						Failed = true;
						return;
					}
					string str = Sp4Device.CheckResponse(response);
					if (str == null)
					{
						Failed = true;
						return;
					}
					// The reply is matched to its request by comparing command strings, so
					// PASHS_OUT_OFF must build the same text here as when it was queued, which
					// holds because only DecodePRT sets PortName.
					if (RunningRequest.Command == PASHQ_RID)
					{
						if (!DecodeRID(str))
							Failed = true;
					}
					else if (RunningRequest.Command == PASHQ_PRT)
					{
						if (!DecodePRT(str))
							Failed = true;
						else
						{
							Add(new string[] { PASHS_OUT_OFF });
						}
					}
					else if (RunningRequest.Command == PASHS_OUT_OFF)
					{
						if (str != "$PASHR,ACK")
							Failed = true;
					}
				}
			}
			catch (Exception ex)
			{
				Failed = true;
				if (ex is TimeoutException)
				{
					TimedOut = true;
				}
			}
			finally
			{
				LogFile.Default.WriteLine("Identification request: {0}: Sent: {1} Received: {2}", Failed ? "Failed" : "Succeeded", this.Command, response);
			}
		}

		// returns true if successful, false if not 
		private bool DecodeRID(string response)
		{
			try
			{
				string[] fields = response.Split(new char[] { ',' });
				// A reply needs at least three comma fields with $PASHR and RID in the first two;
				// the serial number is read only when a ninth field exists, otherwise it stays
				// empty.
				if (fields.Length >= 3 && fields[0].Contains("$PASHR") && fields[1].Contains("RID"))
				{
					ProductName = fields[2].Trim();
					if (fields.Length >= 9)
					{
						SerialNumber = fields[8].Trim();
					}
					return !string.IsNullOrEmpty(ProductName);
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// returns true if successful, false if not
		private bool DecodePRT(string response)
		{
			try
			{
				string[] fields = response.Split(new char[] { ',' });
				if (fields.Length >= 3 && fields[0].Contains("$PASHR") && fields[1].Contains("PRT"))
				{
					PortName = fields[2].Trim();
					return !string.IsNullOrEmpty(PortName);
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public string ProductName { get; private set; }
		public string SerialNumber { get; private set; }
		public string PortName { get; private set; }
	}
}

/*
 * Asks the device for the capacity of one storage medium and decodes the total and free memory
 * from the reply. After the response signal it pauses and reads a single chunk of up to 4096
 * bytes. It traces that chunk and copies it to ResponseStream, then fails on NAK or on any reply
 * that does not decode. The outcome is logged and the base handler runs in every case.
 * Sp4Device.GetDriveList reads TotalMemory to decide whether a removable drive exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    /// <summary>
    /// With no access modifier, the class is visible only inside its assembly.
    /// </summary>
    class Sp4FileStatusRequest : AsyncRequest
    {
        public Sp4FileStatusRequest(AsyncConnection connection, string driveName) 
            : base(connection)
        {
            DriveName = driveName;
            // Both stay 0 unless decoding succeeds, which GetDriveList treats as no medium.
            TotalMemory = 0;
            FreeMemory = 0;
            Command = string.Format("$PASHQ,FIL,STS,{0}", DriveName);
            ResponseStream = new MemoryStream();
            RequestTimeOut = 6000;
        }

        public string DriveName { get; private set; }
        public long TotalMemory { get; private set; }
        public long FreeMemory { get; private set; }

        protected override void OnAsyncResponseReceived()
        {
            var data = string.Empty;
            try
            {
                if (!Connection.IsOpen || Failed) return;

                Thread.Sleep(200);
                var buffer = new byte[0x1000]; // Should be enough for 4k responses
                var count = Connection.InputStream.Read(buffer, 0, 0x1000);

                if (count == 0)
                { 
                    Failed = true;
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    Trace.Write((char)buffer[i]);
                    ResponseStream.WriteByte(buffer[i]);
                }
                ResponseStream.Seek(0, SeekOrigin.Begin);
                var reader = new StreamReader(ResponseStream);
                // Trailing CR and LF are trimmed so the checksum digits end the text.
                data = reader.ReadToEnd().TrimEnd(new char[] { '\r', '\n' });

                if (data.Contains("NAK"))
                {
                    Failed = true;
                    return;
                }

                if (!DecodeFileStatus(data))
                {
                    Failed = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Failed = true;
                if (e is TimeoutException)
                {
                    TimedOut = true;
                }
            }
            finally
            {
                LogFile.Default.WriteLine("File status request: {0}: Sent: {1} Received: {2}", (Failed? "Failed" : "Succeeded"), Command, data);
                base.OnAsyncResponseReceived();
            }
        }

        private bool DecodeFileStatus(string response)
        {
            try
            {
                // CheckResponse drops the *xx checksum, so the last field ends cleanly before it
                // is parsed.
                var sentence = Sp4Device.CheckResponse(response);
                if (sentence == null) return false;

                var snts = sentence.Split(new char[] { ',' });
                if ((snts.Length > 2) && snts[0].Contains("$PASHR") &&
                    (snts[1].Contains("FIL")) && (snts[2].Contains("STS")))
                {
                    long totalMemory = 0;
                    long freeMemory = 0;
                    int deviceType;

                    // Fields 3 to 5 are a device type, which is read but not kept, then total and
                    // free memory. All three must parse or nothing is stored, and a sentence with
                    // fewer than six fields throws here and ends in the catch, which returns
                    // false.
                    if (int.TryParse(snts[3], out deviceType) &&
                        long.TryParse(snts[4], out totalMemory) &&
                        long.TryParse(snts[5], out freeMemory))
                    {
                        TotalMemory = totalMemory;
                        FreeMemory = freeMemory;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

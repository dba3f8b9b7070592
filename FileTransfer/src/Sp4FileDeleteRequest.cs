/*
 * Deletes one remote file by sending a delete command built from drive, folder and file name, then
 * checking the reply text. After the response signal it waits briefly and reads one chunk from the
 * connection input. It copies that chunk to the trace output and ResponseStream, and succeeds only
 * if the text contains ACK. The base handler always runs last, whatever the outcome.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class Sp4FileDeleteRequest : AsyncRequest
    {
        /// <summary>
        /// Passes an empty folder, so the command holds an empty field between the drive and the
        /// file name.
        /// </summary>
        public Sp4FileDeleteRequest(AsyncConnection connection, string driveName, string fileName)
            : this(connection, driveName, string.Empty, fileName)
        { }

        public Sp4FileDeleteRequest(AsyncConnection connection, string driveName, string folderName, string filename)
            : base(connection)
        {
            DriveName = driveName;
            FolderName = folderName;
            FileName = filename;
            Command = string.Format("$PASHS,FIL,DEL,{0},{1},{2}", DriveName, FolderName, FileName);
                // $PASHS,FIL,DEL,0,0,file_xxx.dat
            ResponseStream = new MemoryStream();
            RequestTimeOut = 5000;
        }

        public string DriveName { get; private set; }
        public string FolderName { get; private set; }
        public string FileName { get; private set; }

        protected override void OnAsyncResponseReceived()
        {
            try
            {
                if (!Connection.IsOpen || Failed) return;

                // The pause lets the rest of the reply arrive, since only one read of up to 1024
                // bytes is made.
                Thread.Sleep(500);
                var buffer = new byte[1024];
                var count = Connection.InputStream.Read(buffer, 0, 1024);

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
                string fileDeleteResponse = reader.ReadToEnd();
                // A NAK reply lacks the substring ACK, so it fails.
                if (fileDeleteResponse.Contains("ACK"))
                {
                    Failed = false;
                }
                else Failed = true;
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
                base.OnAsyncResponseReceived();
            }
        }
    }
}

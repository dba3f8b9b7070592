/*
 * Requests a remote directory listing and collects the reply, which arrives as one checksummed
 * sentence per entry. Each response callback appends newly read bytes to ResponseStream and
 * re-scans the whole accumulated text, so the instance fields carry progress between calls. The
 * header's entry count gives the prefix of the final entry. Once that line ends with a newline,
 * every sentence is checksum-checked and kept, and only then is the base handler called.
 * GetFileList later turns the kept sentences into file and folder entries for a device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class Sp4FileListRequest : AsyncRequest
    {
        /// <summary>
        /// Set when the listing is complete, either as an empty list or with the final entry
        /// received; it gates parsing and the base handler.
        /// </summary>
        private bool ok = false;
        /// <summary>
        /// Entry count from the first sentence; -1 until it has been read.
        /// </summary>
        private int nbFiles = -1;
        /// <summary>
        /// Bytes read across all calls; the header is parsed only after at least 17 have arrived.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// Prefix of the final sentence, built from the count with index 0; empty until the header
        /// is parsed.
        /// </summary>
        private string lastFileFormat = String.Empty;

        public Sp4FileListRequest(AsyncConnection connection, string driveName)
            : base(connection)
        {
            DriveName = driveName;
            FolderName = string.Empty;
            Command = string.Format("$PASHQ,FIL,LST,{0}", DriveName);
            ResponseStream = new MemoryStream();
        }

        public Sp4FileListRequest(AsyncConnection connection, string driveName, string folderName)
            : base(connection)
        {
            DriveName = driveName;
            FolderName = folderName;
            Command = string.Format("$PASHQ,FIL,LST,{0},{1}", DriveName, FolderName);
            ResponseStream = new MemoryStream();
        }

        public string DriveName { get; private set; }
        public string FolderName { get; private set; }

        private List<string> ResponseList { get; set; }

        protected override void OnAsyncResponseReceived()
        {
            String buff = String.Empty;
            try
            {
                if (!Connection.IsOpen || Failed) return;

                int bufferLength = 0x4000; //16384
                var buffer = new byte[bufferLength];
                var chars = new char[bufferLength];
                int count = Connection.InputStream.Read(buffer, 0, bufferLength);
                totalCount += count;
                // Appends after earlier chunks so the text grows over calls.
                ResponseStream.Seek(0, SeekOrigin.End);

                for (int i = 0; i < count; i++)
                {
                    ResponseStream.WriteByte(buffer[i]);
                }


                ResponseStream.Seek(0, SeekOrigin.Begin);
                var reader = new StreamReader(ResponseStream);
                buff = reader.ReadToEnd();

                // NAK anywhere in the accumulated text fails the request.
                if (buff.Contains("NAK"))
                {
                    Failed = true;
                    return;
                }
                // The header is not tried until 17 bytes have arrived; once nbFiles is set, this
                // block is skipped.
                if (nbFiles == -1 && totalCount >= 17)
                {
                    // response header should have arrived
                    // example: "$PASHR,FIL,LST,17,16,ID261.PP,29350528,44,27032011,220534*32<CR><LF>$PASHR,FIL,LST,16,16,..."
                    Regex responseDefinition = new Regex(@"PASHR,FIL,LST,([0-9]+),.+");
                    var response = responseDefinition.Match(buff);
                    if (response.Success)
                    {
                        // A count of 0 finishes the listing at once, with nothing more to wait
                        // for.
                        nbFiles = Int32.Parse(response.Groups[1].Value);
                        if (nbFiles == 0)
                        {
                            ok = true;
                        }
                        // Entries count down, so the last one has index 0, e.g.
                        // "$PASHR,FIL,LST,17,0,".
                        lastFileFormat = string.Format("$PASHR,FIL,LST,{0},{1},", nbFiles, 0);
                    }
                }
                if (!ok && !String.IsNullOrEmpty(lastFileFormat))
                {
                    // response sentence should have been complete
                    // example: "$PASHR,FIL,LST,0,0,LOG230611.LOG,1410025,129,07032011,183434*22<CR><LF>"
                    int n = buff.IndexOf(lastFileFormat);
                    // The final entry counts as complete only once a newline follows its prefix,
                    // so a sentence cut mid-line waits for the next call.
                    if (n != -1 && buff.IndexOf('\n', n) != -1)
                    {
                        ok = true;
                    }
                }
                if (ok && !Failed)
                {
                    // parse message
                    // explode stream
                    ResponseList = buff.Split(new char[] { '\r', '\n' }).ToList();
                    ResponseList.RemoveAll(str => string.IsNullOrEmpty(str));

                    for (int i = 0; i < ResponseList.Count; i++)
                    {
                        string data = ResponseList[i];
                        // CheckResponse returns the sentence without its *xx checksum. A bad line
                        // fails the request but parsing continues, and its null slot is removed
                        // afterwards.
                        string sentence = Sp4Device.CheckResponse(data);
                        if (sentence == null)
                        {
                            LogFile.Default.WriteLine("File list request: Bad checksum: Sent: {0} Received: {1}", Command, data);
                            Failed = true;
                        }
                        ResponseList[i] = sentence;
                    }
                    ResponseList.RemoveAll(str => string.IsNullOrEmpty(str));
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
                LogFile.Default.WriteLine("File list request: {0}: Sent: {1} Received:\r\n{2}", (Failed? "Failed": "Succeeded"), Command, buff.Trim());
                // The base handler runs only once the listing is complete; an incomplete listing
                // returns without it.
                if (ok)
                {
                    base.OnAsyncResponseReceived();
                }
            }
        }

        /// <summary>
        /// Builds entries from the kept sentences and returns them only when their number equals
        /// the count in the last sentence read. Any mismatch or exception gives an empty list,
        /// including a call made before parsing has filled ResponseList.
        /// </summary>
        public List<RemoteFileInfo> GetFileList(Device device)
        {
            var list = new List<RemoteFileInfo>();
            try
            {
                if (string.IsNullOrEmpty(DriveName)) return list;

                // parse message
                // example: "$PASHR,FIL,LST,17,16,ID261.PP,29350528,44,27032011,220534*32<CR><LF>$PASHR,FIL,LST,16,16,..."
                //          "$PASHR,FIL,LST,0,0,*05"

                var fileIndex = 0;
                var total = 0;

                // Field positions after splitting on commas: count 3, index 4, name 5, size 6,
                // date 7, time 8 and an optional type 9.
                var iTotal = 3;
                var iCount = iTotal++;
                var iIndex = iTotal++;
                var iFileName = iTotal++;
                var iFileSize = iTotal++;
                var iDate = iTotal++;
                var iTime = iTotal++;
                var iType = iTotal++;

                foreach (var response in ResponseList)
                {
                    var snts = response.Split(new char[] { ',' });
                    // Lines need at least 9 fields and the $PASHR, FIL and LST tags; other lines
                    // are skipped.
                    if ((snts.Length > iTime) && (snts[0].Contains("$PASHR")) && (snts[1].Contains("FIL")) && (snts[2].Contains("LST")))
                    {
                        if (Int32.TryParse(snts[iCount], out total) && Int32.TryParse(snts[iIndex], out fileIndex))
                        {
                            if (total == 0) // End of list
                            {
                                list.Clear(); // we have no result but it is normal.
                                return list;
                            }

                            RemoteFileTypeEnum fileType;
                            // A tenth field marks a folder only when it is D, and any other value
                            // stops parsing; without that field the entry is a file.
                            if (snts.Length > iType)
                            {
                                if (snts[iType] != "D")
                                {
                                    break;
                                }
                                fileType = RemoteFileTypeEnum.Folder;
                            }
                            else
                            {
                                fileType = RemoteFileTypeEnum.File;
                            }
                            long fileSize;

                            if (fileType == RemoteFileTypeEnum.File)
                            {
                                if (!long.TryParse(snts[iFileSize], out fileSize))
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // A folder must have an empty size field, and its size is recorded
                                // as 0.
                                if (!String.IsNullOrEmpty(snts[iFileSize]))
                                {
                                    break;
                                }
                                fileSize = 0;
                            }

                            DateTime fileDateTime;

                            // Date and time are joined and read as day, month and four-digit year,
                            // then hours, minutes and seconds, in local time; an unreadable stamp
                            // stops parsing.
                            if (!DateTime.TryParseExact(snts[iDate] + snts[iTime],
                                "ddMMyyyyHHmmss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.AssumeLocal,
                                out fileDateTime))
                            {
                                break;
                            }

                            // The path joins drive, folder and name in Windows style.
                            list.Add(new RemoteFileInfo(device,
                                                        fileType,
                                                        Device.CombineFilePath(DriveName,
                                                                               FolderName,
                                                                               snts[iFileName],
                                                                               Device.FilePathStyle.Windows),
                                                        fileSize,
                                                        fileDateTime));

                            // Stops after the entry whose index is 0.
                            if (fileIndex == 0)
                            {
                                break;
                            }
                        }
                    }
                }

                // A listing cut short by any break above has fewer entries than the count and is
                // discarded.
                if (list.Count == total)
                {
                    return list;
                }

                list.Clear();
                return list;
            }
            catch
            {
                list.Clear();
                return list;
            }
        }
    }
}

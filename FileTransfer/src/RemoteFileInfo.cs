/*
 * Describes one file on a remote Device: its location, type, name, size and timestamp, all set by
 * the constructors. Only FileSize can be changed afterwards.
 */
using System;

namespace FileTransfer
{
    public class RemoteFileInfo
    {
        public RemoteFileInfo(Device location, RemoteFileTypeEnum fileType, string fileName, long fileSize, DateTime fileDateTime)
        {
            this.Location = location;
            this.FileType = fileType;
            this.FileName = fileName;
            this.FileSize = fileSize;
            this.FileDateTime = fileDateTime;
        }

        /// <summary>
        /// This constructor is for an unknown size: FileSize is -1 and FileDateTime is the local
        /// time at construction. RemoteFileCopy then reports no download progress.
        /// </summary>
        public RemoteFileInfo(Device location, string fileName)
        {
            this.Location = location;
            this.FileType = RemoteFileTypeEnum.File;
            this.FileName = fileName;
            this.FileSize = -1;
            this.FileDateTime = DateTime.Now;
        }

        /// <summary>
        /// The size is known, the type is File, and FileDateTime is the local time at construction.
        /// </summary>
        public RemoteFileInfo(Device location, string fileName, long fileSize)
        {
            this.Location = location;
            this.FileType = RemoteFileTypeEnum.File;
            this.FileName = fileName;
            this.FileSize = fileSize;
            this.FileDateTime = DateTime.Now;
        }

        public Device Location { get; private set; }

        public RemoteFileTypeEnum FileType { get; private set; }
        public string FileName { get; private set; }
        public long FileSize { get; set; }
        public DateTime FileDateTime { get; private set; }
    }
}

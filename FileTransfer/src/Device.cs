/*
 * Defines what each remote device offers over its AsyncConnection: connecting, identification,
 * drive and file listing, reading and writing files block by block, and deletion. Most operations
 * come as a pair: an ...Async method builds an AsyncRequest for the caller to send, and a matching
 * method such as GetDriveList or GetFileBlock is later given that same request to extract the
 * result. The static helpers split and join path strings. They accept either slash when reading a
 * path and write one chosen style when building one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace FileTransfer
{
    public abstract class Device
    {
        #region CTor

        /// <summary>
        /// SerialNumber starts empty in both constructors. Name is empty here and is supplied by
        /// the caller in the other constructor.
        /// </summary>
        public Device(AsyncConnection connection)
        {
            Name = String.Empty;
            SerialNumber = String.Empty;
            Connection = connection;
        }

        public Device(string name, AsyncConnection connection)
        {
            Name = name;
            SerialNumber = String.Empty;
            Connection = connection;
        }

        #endregion

        #region Public

        public string Name { get; protected set; }
        public string SerialNumber { get; protected set; }

        public AsyncConnection Connection { get; private set; }        

        public abstract string ActualName { get; }

        /// <summary>
        /// Opens the connection only when it is not already open, then reports the resulting
        /// IsOpen. Any exception from Open is swallowed and returned as false.
        /// </summary>
        public virtual bool Connect()
        {
            try
            {
                if (!Connection.IsOpen)
                    Connection.Open();

                return Connection.IsOpen;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors Connect: it closes the connection only when it is open and returns true once it
        /// reports closed. Exceptions become false.
        /// </summary>
        public virtual bool Disconnect()
        {
            try
            {
                if (Connection.IsOpen)
                    Connection.Close();

                return !Connection.IsOpen;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool IsConnected
        {
            get
            {
                return this.Connection.IsOpen;
            }
        }

        public abstract AsyncRequest GetIdentificationAsync();
        public abstract bool GetIdentification(AsyncRequest request);

        public abstract AsyncRequest GetDriveListAsync();
        public abstract List<RemoteDriveInfo> GetDriveList(AsyncRequest request);

        public abstract AsyncRequest GetFileListAsync(string pathName);
        public abstract List<RemoteFileInfo> GetFileList(AsyncRequest request);

        public abstract AsyncRequest GetFileBlockAsync(string pathName, long startPosition);
        /// <summary>
        /// Returns false when the block cannot be extracted. RemoteFileCopy seeks the returned
        /// stream to offset, copies length bytes from there, and treats endOfFile as marking the
        /// last block.
        /// </summary>
        public abstract bool GetFileBlock(AsyncRequest request, out Stream remoteStream, out long offset, out long length, out bool endOfFile);

        public abstract AsyncRequest DeleteFileAsync(string pathName);

        /// <summary>
        /// The device's preferred block length is returned through the out parameter while the
        /// request is built, before it is sent.
        /// </summary>
        public abstract AsyncRequest OpenFileAsync(string pathName, bool createNew, out long preferredBlockLength);
        public abstract AsyncRequest CloseFileOnCancelAsync(string pathName, long offset);
        public abstract AsyncRequest WriteFileBlockAsync(string pathName, byte[] data, long offset, long length, bool endOfFile);

        public enum FilePathStyle
        {
            Unspecified,
            Windows,
            Unix
        }

        /// <summary>
        /// The drive is everything before the first backslash or slash. The rest, without leading
        /// separators, becomes the file name converted to the chosen style. Example: C:\Logs\a.txt
        /// with Unix gives drive "C:" and file "Logs/a.txt". A path with no separator becomes the
        /// drive, with an empty file name.
        /// </summary>
        public static void SplitFilePath(string pathName, out string driveName, out string fileName, FilePathStyle pathStyle)
        {
            driveName = pathName.Split(new [] { '\\', '/' }).First();
            fileName = pathName.Substring(driveName.Length).TrimStart(new [] { '\\', '/' });

            switch (pathStyle)
            {
                case FilePathStyle.Unix:
                    fileName = fileName.Replace('\\', '/');
                    break;

                case FilePathStyle.Windows:
                    fileName = fileName.Replace('/', '\\');
                    break;

                case FilePathStyle.Unspecified:
                    break;
            }
        }

        /// <summary>
        /// Trailing separators are stripped and the last segment becomes the file name. The
        /// remainder is then split by the two-part overload. Example: "C:/Logs/a.txt/" gives file
        /// "a.txt" and remainder "C:/Logs", so drive "C:" and folder "Logs".
        /// </summary>
        public static void SplitFilePath(string pathName, out string driveName, out string folderName, out string fileName, FilePathStyle pathStyle)
        {
            fileName = pathName.TrimEnd(new [] { '\\', '/' }).Split(new [] { '\\', '/' }).Last();
            var trimmedPathName = pathName.TrimEnd(new [] { '\\', '/' });
            var pathNameWithoutFileName = trimmedPathName.Remove(trimmedPathName.Length - fileName.Length).TrimEnd(new [] { '\\', '/' });

            SplitFilePath(pathNameWithoutFileName, out driveName, out folderName, pathStyle);
        }

        /// <summary>
        /// Joins the parts with a backslash, or with a slash for Unix, and skips an empty folder or
        /// file name. Only the folder name has its other separators converted. Example: "C:",
        /// "Logs/2", "a.txt" with Windows gives C:\Logs\2\a.txt.
        /// </summary>
        public static string CombineFilePath(string driveName, string folderName, string fileName, FilePathStyle pathStyle)
        {
            var separators = @"/\";
            var styleSeparator = (pathStyle == FilePathStyle.Unix) ? '/' : '\\';
            
            var filePath = new StringBuilder();

            // add drive name
            filePath.Append(driveName);

            // add folder name if any
            if (!String.IsNullOrEmpty(folderName))
            {
                // add separator before folder name
                filePath.Append(styleSeparator);

                // replace all other types of folder name separators in style character
                foreach (var currentSeparator in separators.Where(s => s != styleSeparator))
                {
                    if (folderName.Contains(currentSeparator))
                    {
                        folderName = folderName.Replace(currentSeparator, styleSeparator);
                    }
                }

                // add folder name
                filePath.Append(folderName);
            }

            // add file name if any
            if (!String.IsNullOrEmpty(fileName))
            {
                // add separator before file name
                filePath.Append(styleSeparator);

                // add file name
                filePath.Append(fileName);
            }

            return filePath.ToString();
        }

        #region localizable file path name

        /// <summary>
        /// The default returns the path unchanged; subclasses may override it.
        /// </summary>
        public virtual string GetLocalizableFilePathName(string pathName)
        {
            return pathName;
        }

        public static class LocalizableFilePathName
        {
            public const string InternalMemory = "@Internal Memory@";
            public const string LogFiles = "@Log Files@";
            public const string SDCard = "@SD Card@";
            public const string USBMemory = "@USB Memory@";
        }

        #endregion

        #endregion
    }
}

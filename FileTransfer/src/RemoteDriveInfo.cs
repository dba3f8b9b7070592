/*
 * Describes one drive on a remote Device: its type, its name and its total and free memory sizes.
 * All values are set by a constructor and are read-only from outside.
 */
namespace FileTransfer
{
    public class RemoteDriveInfo
    {
        /// <summary>
        /// Use this when the sizes are not known; TotalMemorySize and FreeMemorySize both become 0.
        /// </summary>
        public RemoteDriveInfo(Device location, RemoteDriveTypeEnum driveType, string name)
            : this(location, driveType, name, 0, 0)
        { }

        public RemoteDriveInfo(Device location, RemoteDriveTypeEnum driveType, string name, long totalMemorySize, long freeMemorySize)
        {
            this.Location = location;
            this.DriveType = driveType;

            this.Name = name;

            this.TotalMemorySize = totalMemorySize;
            this.FreeMemorySize = freeMemorySize;
        }

        public Device Location { get; private set; }
        public RemoteDriveTypeEnum DriveType { get; private set; }

        public string Name { get; private set; }

        public long TotalMemorySize { get; private set; }
        public long FreeMemorySize { get; private set; }
    }
}

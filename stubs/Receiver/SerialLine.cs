// Stands in for the serial cable: a pseudo-terminal whose slave side is reached through a symlink
// at the port path the app opens; the receiver reads and writes the master side.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GnssReceiver
{
    public sealed class SerialLine : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1, EINTR = 4, EAGAIN = 11;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern nint read(int fd, byte[] buffer, nint count);
        [DllImport("libc", SetLastError = true)] private static extern nint write(int fd, byte[] buffer, nint count);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, nuint count, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int Fd; public short Events; public short Revents; }

        private readonly int master, slave;
        private readonly string device;
        public string Path { get; }

        public SerialLine(string path)
        {
            master = Check(posix_openpt(O_RDWR | O_NOCTTY));
            Check(grantpt(master));
            Check(unlockpt(master));
            device = Marshal.PtrToStringAnsi(ptsname(master));
            var termios = new byte[256];
            Check(tcgetattr(master, termios));
            // A pseudo-terminal keeps but ignores the baud rate and framing the app sets, unlike a
            // real serial line: bytes pass at once, whatever speed is configured.
            cfmakeraw(termios);
            Check(tcsetattr(master, 0, termios));
            // Held open so the master never sees a hang-up while the app has the port closed.
            slave = Check(open(device, O_RDWR | O_NOCTTY));

            var link = new FileInfo(path);
            if (link.LinkTarget != null) link.Delete();
            else if (link.Exists) throw new IOException(path + " exists and is not a symlink.");
            File.CreateSymbolicLink(path, device);
            Path = path;
        }

        /// <summary>Waits up to timeout ms for bytes from the app; returns how many were read (0 = none).</summary>
        public int Read(byte[] buffer, int timeout)
        {
            var fd = new PollFd { Fd = master, Events = POLLIN };
            if (poll(ref fd, 1, timeout) <= 0 || (fd.Revents & POLLIN) == 0) return 0;
            nint count = read(master, buffer, buffer.Length);
            return count > 0 ? (int)count : 0;
        }

        public void Write(byte[] data)
        {
            int done = 0;
            while (done < data.Length)
            {
                byte[] rest = done == 0 ? data : data[done..];
                // Unlike a cable, which loses unread bytes, the pty queues them on the held-open
                // slave: a full queue blocks this write, and bytes sent while the port is closed
                // can reach the app once it opens it.
                nint count = write(master, rest, rest.Length);
                if (count < 0)
                {
                    int error = Marshal.GetLastPInvokeError();
                    if (error != EINTR && error != EAGAIN) throw new IOException("pty write failed: errno " + error);
                    continue;
                }
                done += (int)count;
            }
        }

        public void Dispose()
        {
            if (new FileInfo(Path).LinkTarget == device) File.Delete(Path);
            close(slave);
            close(master);
        }

        private static int Check(int result)
        {
            if (result < 0) throw new IOException("pty setup failed: errno " + Marshal.GetLastPInvokeError());
            return result;
        }
    }
}

/*
 * Creates a Linux pseudo-terminal pair through libc and exposes the slave side as a symbolic link
 * named COMnn in the working folder. SComm's SerialPort is then opened with that port number. The
 * test plays the reader by using poll, read and write on the master descriptor, while SComm holds
 * the slave end. Dispose closes the port before it removes the link and the two descriptors.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BraveRix.Port;

namespace QuaviNia.Tests
{
    /// <summary>
    /// A pseudo-terminal linked as COMnn in the working folder, with the program's SComm opened on
    /// it; the test plays the reader on the other end.
    /// </summary>
    public sealed class SerialLine : IDisposable
    {
        private readonly int _master;
        private readonly int _slave;
        private readonly string _link;

        public SComm Device { get; }

        public SerialLine()
        {
            if (openpty(out _master, out _slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
                throw new IOException("openpty failed");
            // The first free name from COM41 upwards is used, so an existing file or folder is
            // never replaced.
            int port = 41;
            while (File.Exists("COM" + port) || Directory.Exists("COM" + port)) port++;
            _link = Path.GetFullPath("COM" + port);
            File.CreateSymbolicLink(_link, Marshal.PtrToStringAnsi(ptsname(_master)));

            Device = new SComm(new SerialPort(), new MyDataCollection());
            Device.Comm.Open(new SerialPortSetting { Port = port, Baudrate = 115200 });
        }

        /// <summary>
        /// Reads what the program wrote, until count bytes or two seconds have passed.
        /// </summary>
        public byte[] Read(int count)
        {
            var received = new MemoryStream();
            var deadline = DateTime.Now.AddSeconds(2);
            var buffer = new byte[256];
            while (received.Length < count && DateTime.Now < deadline)
            {
                // Events = 1 is POLLIN. Each poll waits up to 100 ms, which lets the loop recheck
                // the deadline.
                var fd = new PollFd { Fd = _master, Events = 1 };
                if (poll(ref fd, 1, 100) <= 0) continue;
                // Each read asks for no more than the bytes still missing, so the result never
                // exceeds count. If the deadline passes first, the result is shorter than count.
                int n = read(_master, buffer, (IntPtr)Math.Min(buffer.Length, count - (int)received.Length));
                if (n > 0) received.Write(buffer, 0, n);
            }
            return received.ToArray();
        }

        /// <summary>
        /// Sends bytes to the program as the reader's reply.
        /// </summary>
        public void Write(params byte[] data)
        {
            // Bytes written to the master descriptor appear as input on the slave end that SComm
            // reads.
            write(_master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            // The port is closed first, so SComm stops using the slave before the link and the
            // descriptors go away.
            Device.Comm.Close();
            File.Delete(_link);
            close(_slave);
            close(_master);
        }

        /// <summary>
        /// Matches the C struct pollfd: an int descriptor, followed by two shorts for the requested
        /// events and the returned events.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termp, IntPtr winp);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc")]
        private static extern int poll(ref PollFd fds, uint nfds, int timeout);

        [DllImport("libc")]
        private static extern int read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}

// Stand-in for a network time server: answers NTP requests on a loopback UDP port with this machine's UTC time.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ntp
{
    public class NtpResponder : IDisposable
    {
        static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        Socket socket;
        Thread thread;

        /// <summary>The bound port while running, else 0.</summary>
        public int Port { get; private set; }
        /// <summary>Number of requests answered.</summary>
        public int Answered;

        /// <summary>Listens on 127.0.0.1 at the given port (0 picks a free one) and returns the bound port.</summary>
        public int Start(int port = 0)
        {
            if (socket != null) throw new InvalidOperationException("already started");
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            Port = ((IPEndPoint)socket.LocalEndPoint).Port;
            var s = socket;
            thread = new Thread(() => Serve(s)) { IsBackground = true, Name = "NtpResponder" };
            thread.Start();
            return Port;
        }

        public void Stop()
        {
            if (socket == null) return;
            socket.Close();
            thread.Join();
            socket = null;
            thread = null;
            Port = 0;
        }

        public void Dispose() => Stop();

        void Serve(Socket s)
        {
            var buffer = new byte[512];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = s.ReceiveFrom(buffer, ref from); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                if (n < 48) continue;

                var reply = new byte[48];
                int version = (buffer[0] >> 3) & 7;
                reply[0] = (byte)((version << 3) | 4); // no leap warning, the client's version, mode 4 (server)
                reply[1] = 1;                           // stratum 1: own clock as the reference
                reply[2] = buffer[2];                   // poll interval as asked
                reply[3] = 0xEC;                        // precision about 2^-20 s
                reply[12] = (byte)'L'; reply[13] = (byte)'O'; reply[14] = (byte)'C'; reply[15] = (byte)'L';
                Array.Copy(buffer, 40, reply, 24, 8);   // originate = the client's transmit timestamp
                DateTime now = DateTime.UtcNow;
                WriteTimestamp(reply, 16, now);         // reference
                WriteTimestamp(reply, 32, now);         // receive
                WriteTimestamp(reply, 40, now);         // transmit
                try { s.SendTo(reply, from); Interlocked.Increment(ref Answered); }
                catch (SocketException) { }
                catch (ObjectDisposedException) { return; }
            }
        }

        /// <summary>Seconds since 1900-01-01 big-endian, then the 32-bit binary fraction of a second.</summary>
        static void WriteTimestamp(byte[] data, int offset, DateTime utc)
        {
            long ticks = (utc - Epoch).Ticks;
            ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            ulong fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            for (int i = 0; i < 4; i++)
            {
                data[offset + i] = (byte)(seconds >> (24 - 8 * i));
                data[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}

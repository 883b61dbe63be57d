// Stand-in of an NTP server: answers each 48-byte request on UDP port 123 of an address with a time in the transmit
// timestamp: its own clock's, unless the run sets another.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIns
{
    public class NtpServer : IDisposable
    {
        static readonly DateTime Era = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly UdpClient _udp;

        public NtpServer(IPAddress address)
        {
            _udp = new UdpClient(new IPEndPoint(address, 123));
            Task.Run(Serve);
        }

        public DateTime? Time { get; set; }

        async Task Serve()
        {
            while (true)
            {
                UdpReceiveResult request;
                try
                {
                    request = await _udp.ReceiveAsync();
                }
                catch (Exception)
                {
                    return;
                }
                if (request.Buffer.Length != 48) continue;

                var answer = new byte[48];
                answer[0] = 0x1C; // version 3, server mode
                var sinceEra = (Time ?? DateTime.UtcNow) - Era;
                BinaryPrimitives.WriteUInt32BigEndian(answer.AsSpan(40), (uint)(sinceEra.Ticks / TimeSpan.TicksPerSecond));
                BinaryPrimitives.WriteUInt32BigEndian(answer.AsSpan(44), (uint)((sinceEra.Ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond));
                await _udp.SendAsync(answer, answer.Length, request.RemoteEndPoint);
            }
        }

        public void Dispose()
        {
            _udp.Close();
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace TelneDor.Core.Ntp
{
	public class NtpClock
	{
		private const byte  m_offTime = 40;
		private       int   m_port    = 123;
		public        bool  Ready { get; private set; }
		private       int   m_lastSrv;
		private readonly object m_lock = new object();

		public DateTime ServerTime { get; private set; }

		private static readonly string[] srvs =
		{
			"pool.ntp.org",
			"europe.pool.ntp.org", "asia.pool.ntp.org", "oceania.pool.ntp.org",
			"north-america.pool.ntp.org", "south-america.pool.ntp.org", "africa.pool.ntp.org",
			"ntp1.inrim.it", "ntp2.inrim.it"
		};

		/// <summary>
		/// Each call moves to the next host in srvs and wraps at the end, so a retry asks a
		/// different server.
		/// </summary>
		private void AcquireServer( Action<IPAddress> complete )
		{
			// Stays null when the lookup finds no address or throws. complete still receives the
			// null. An exchange that throws in complete ends in the same warning.
			IPAddress result = null;
			m_lastSrv = ( m_lastSrv + 1 ) % srvs.Length;
			try
			{
				Dns.BeginGetHostEntry(srvs[m_lastSrv], dnsResult =>
				{
					try
					{
						IPAddress[] dns = Dns.EndGetHostEntry(dnsResult).AddressList;
						if ( dns != null && dns.Length > 0 ) { result = dns[0]; }
						else
						{
							Debug.LogWarning("No NTP Server Found!");
						}

						if ( complete != null ) { complete(result); }
					}
					catch ( Exception e )
					{
						Debug.LogWarning("Exception ocurred acquiring ntp server :" + e.Message);
						// Only a failed lookup hands on the null; a failed exchange is not run again.
						if ( complete != null && result == null ) { complete(null); }
					}
				}, null);
			}
			catch ( Exception e )
			{
				Debug.LogWarning("Exception ocurred acquiring ntp server :" + e.Message);
				if ( complete != null ) { complete(result); }
			}
		}

		protected void AcquireServerAction( IPAddress address )
		{
			if ( address == null ) return;
			byte[] ntpData = new byte[48];
			ntpData[0] = 0x1B;
			var s          = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			var endPoint   = new IPEndPoint(address, m_port);
			s.Connect(endPoint);
			s.ReceiveTimeout = 3000;
			// A server that does not answer makes Receive throw; the socket is closed all the same.
			try
			{
				s.Send(ntpData);
				s.Receive(ntpData);
			}
			finally
			{
				s.Close();
			}
			// The transmit timestamp starts at byte 40. It holds whole seconds since 1900, then a
			// 32-bit fraction, both big-endian.
			ulong intPart  = BitConverter.ToUInt32(ntpData, m_offTime);
			ulong fractPart = BitConverter.ToUInt32(ntpData, m_offTime + 4);

			intPart  = swapEndian(intPart);
			fractPart = swapEndian(fractPart);

			// A fraction of 0x80000000 adds 2147483648 * 1000 / 4294967296 = 500 ms.
			var milliseconds = ( intPart * 1000 ) + ( fractPart * 1000 / 0x100000000L );
			ServerTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(( long ) milliseconds);
			if ( ServerTime.Year < 2017 )
				Ready = false;
			else
				Ready = true;
		}

		/// <summary>
		/// Reverses the four low bytes, so 0x11223344 becomes 0x44332211.
		/// </summary>
		private uint swapEndian( ulong x )
		{
			return ( uint ) ( ( ( x & 0x000000ff ) << 24 ) + ( ( x & 0x0000ff00 ) << 8 ) + ( ( x & 0x00ff0000 ) >> 8 ) + ( ( x & 0xff000000 ) >> 24 ) );
		}

		public void Sync()
		{
			Ready = false;
			AcquireServer(AcquireServerAction);
		}
	}
}

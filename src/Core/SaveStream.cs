/*
 * Wraps another stream so that every byte written or read passes through an optional RC4 cipher
 * and a running CRC-32. Writes encrypt and then checksum, while reads checksum and then decrypt,
 * so Crc covers the bytes as they are stored in the wrapped stream. Position, seeking, length and
 * flush go straight to the wrapped stream. The keystream advances only with the bytes processed,
 * so data must pass through in stream order. GetCrc checksums a file from its current position and
 * leaves that position unchanged.
 */
using System.IO;

namespace TelneDor.Core
{
	public class SaveStream : Stream
{
	private Stream _decoratedStream;
	private Crc32 _crc32;
	private Rc4 _rc4;

	public SaveStream(Stream stream, byte[] encryptionKey)
	{
		_decoratedStream = stream;
		_crc32 = new Crc32();

		// A null key leaves _rc4 null, so data passes through unencrypted and only the checksum is
		// kept.
		if (encryptionKey != null)
		{
			_rc4 = new Rc4(encryptionKey);
		}
	}
	public SaveStream(Stream stream)
	{
		_decoratedStream = stream;
		_crc32 = new Crc32();
	}

	public uint Crc
	{
		get
		{
			return _crc32.Value;
		}
	}
	public override bool CanRead
	{
		get
		{
			return _decoratedStream.CanRead;
		}
	}
	public override bool CanSeek
	{
		get
		{
			return _decoratedStream.CanSeek;
		}
	}
	public override bool CanWrite
	{
		get
		{
			return _decoratedStream.CanWrite;
		}
	}
	public override long Length
	{
		get
		{
			return _decoratedStream.Length;
		}
	}
	public override long Position
	{
		get
		{
			return _decoratedStream.Position;
		}
		set
		{
			_decoratedStream.Position = value;
		}
	}

	public override void Flush()
	{
		_decoratedStream.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		int result = _decoratedStream.Read(buffer, offset, count);
		// Only the bytes the wrapped stream actually returned are checksummed and decrypted, never
		// the whole requested count.
		_crc32.Add(buffer, offset, result);

		if (_rc4 != null)
		{
			_rc4.ProcessInPlace(buffer, offset, result);
		}

		return result;
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		return _decoratedStream.Seek(offset, origin);
	}
	public override void SetLength(long value)
	{
		_decoratedStream.SetLength(value);
	}
	public static uint GetCrc(FileStream stream)
	{
		long position = stream.Position;
		byte[] buffer = new byte[512];
		Crc32 crc = new Crc32();

		int count;
		// Reads 512-byte blocks until a read returns fewer bytes, then restores the position; for
		// example, 1200 remaining bytes are read as 512, 512 and 176.
		do
		{
			count = stream.Read(buffer, 0, buffer.Length);
			crc.Add(buffer, 0, count);
		} while (count == buffer.Length);

		stream.Position = position;
		return crc.Value;
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		// The caller's buffer is encrypted in place and stays changed after Write returns.
		if (_rc4 != null)
		{
			_rc4.ProcessInPlace(buffer, offset, count);
		}

		_crc32.Add(buffer, offset, count);
		_decoratedStream.Write(buffer, offset, count);
	}
	protected override void Dispose(bool disposing)
	{
		// Only the base disposal runs, and the wrapped stream is not disposed here.
		base.Dispose(disposing);
	}
	public class Crc32
	{
		private static uint[] _table;
		private uint _value;
		public const uint DefaultSeed = uint.MaxValue;

		static Crc32()
		{
			uint polynomialReflected = 0xEDB88320;
			_table = new uint[256];

			for (uint n = 0; n < _table.Length; ++n)
			{
				uint c = n;

				for (int k = 8; k > 0; --k)
				{
					if ((c & 1) == 1)
					{
						c = (c >> 1) ^ polynomialReflected;
					}
					else
					{
						c >>= 1;
					}
				}

				_table[n] = c;
			}
		}

		public uint Value
		{
			get
			{
				return _value;
			}
		}

		public void Add(byte[] buffer, int offset, int count)
		{
			// Undoing the previous call's final inversion lets repeated Add calls give the same
			// value as one call over the joined data. On the first call, the zero start value
			// becomes the all-ones seed.
			_value ^= DefaultSeed;

			while (--count >= 0)
			{
				_value = _table[(_value ^ buffer[offset++]) & 0xFF] ^ (_value >> 8);
			}

			_value ^= DefaultSeed;
		}
	}
	public class Rc4
	{
		private byte[] _S;
		private int _x;
		private int _y;

		public Rc4(byte[] key)
		{
			SetKey(key);
		}

		public void SetKey(byte[] key)
		{
			int keyLength = key.Length;

			if (_S == null)
			{
				_S = new byte[256];
			}

			for (int i = 0; i < 256; ++i)
			{
				_S[i] = (byte)i;
			}

			int j = 0;
			int k = 0;

			while (j < 256)
			{
				// Key bytes repeat cyclically; with a 5-byte key, j = 7 uses key[2].
				k = (k + key[j % keyLength] + _S[j]) & 0xFF;

				byte o = _S[j];
				_S[j] = _S[k];
				_S[k] = o;

				++j;
			}

			Reset();
		}
		public void Reset()
		{
			_x = _y = 0;
		}
		private byte GetNextMask()
		{
			_x = (_x + 1) & 0xFF;
			_y = (_y + _S[_x]) & 0xFF;

			byte b = _S[_x];
			_S[_x] = _S[_y];
			_S[_y] = b;

			return _S[(_S[_x] + _S[_y]) & 0xFF];
		}
		public void ProcessInPlace(byte[] buffer, int offset, int count)
		{
			// XOR with the keystream both encrypts and decrypts, so Read and Write share this
			// routine.
			while (--count >= 0)
			{
				buffer[offset++] ^= GetNextMask();
			}
		}
	}
}
}

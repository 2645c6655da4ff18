/*
 * Wraps a Stream so that each operation reports failure through a return value instead of
 * throwing. When a call throws, getters fall back to 0 or false, setters and writes return false,
 * ReadInto returns -1, and Read returns an empty array. Dispose marks the wrapper, then closes and
 * disposes the stream, swallowing any errors. Clones made by CloneObj share the same Stream, so
 * disposing or seeking through one affects every copy.
 */
using System;
using System.IO;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LBinary
{
	public class UStreamRef : IUDisposable, IDisposable, IUCastable, IUCloneable
	{
		private readonly Stream _stream;

		public UStreamRef(Stream st)
		{
			_stream = st;
			IsDisposed = false;
		}

		public bool IsDisposed { get; set; }

		public void Dispose()
		{
			// The flag is raised first; Close and Dispose both swallow exceptions, so the wrapper
			// counts as disposed whatever the stream does.
			IsDisposed = true;
			Close();
			try
			{
				_stream.Dispose();
			}
			catch
			{
				// ignored
			}
		}

		public void Close()
		{
			try
			{
				_stream.Close();
			}
			catch
			{
				// ignored
			}
		}

		public Stream GetRawStream()
		{
			return _stream;
		}

		public int GetStreamHash()
		{
			try
			{
				return _stream.GetHashCode();
			}
			catch
			{
				return 0;
			}
		}

		public long GetPosition()
		{
			try
			{
				// Non-seekable streams throw here and report position 0, just as GetLength then
				// reports length 0; callers cannot tell either from a real zero.
				return _stream.Position;
			}
			catch
			{
				return 0;
			}
		}

		public bool SetPosition(long position)
		{
			try
			{
				_stream.Position = position;
				return true;
			}
			catch
			{
				return false;
			}
		}

		public long GetLength()
		{
			try
			{
				return _stream.Length;
			}
			catch
			{
				return 0;
			}
		}

		public bool SetLength(long length)
		{
			try
			{
				_stream.SetLength(length);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public int GetReadTimeout()
		{
			try
			{
				// Streams without timeout support throw on this property, which turns into 0;
				// CanTimeout tells the two cases apart.
				return _stream.ReadTimeout;
			}
			catch
			{
				return 0;
			}
		}

		public bool SetReadTimeout(int readTimeout)
		{
			try
			{
				_stream.ReadTimeout = readTimeout;
				return true;
			}
			catch
			{
				return false;
			}
		}

		public int GetWriteTimeout()
		{
			try
			{
				return _stream.WriteTimeout;
			}
			catch
			{
				return 0;
			}
		}

		public bool SetWriteTimeout(int writeTimeout)
		{
			try
			{
				_stream.WriteTimeout = writeTimeout;
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool CanRead()
		{
			try
			{
				return _stream.CanRead;
			}
			catch
			{
				return false;
			}
		}

		public bool CanSeek()
		{
			try
			{
				return _stream.CanSeek;
			}
			catch
			{
				return false;
			}
		}

		public bool CanTimeout()
		{
			try
			{
				return _stream.CanTimeout;
			}
			catch
			{
				return false;
			}
		}

		public bool CanWrite()
		{
			try
			{
				return _stream.CanWrite;
			}
			catch
			{
				return false;
			}
		}

		public bool Flush()
		{
			try
			{
				_stream.Flush();
				return true;
			}
			catch
			{
				return false;
			}
		}

		public byte[] Read(int count)
		{
			try
			{
				// Only one Read call is made, so fewer than count bytes may come back; the result
				// is cut to the bytes actually read.
				var buffer = UBinaryUtils.NewZeroByteArray(count);
				var readCount = _stream.Read(buffer, 0, buffer.Length);
				// End of stream and a thrown exception both give the empty array.
				if (readCount <= 0) return UByteString.EmptyByteArray;
				var res = new byte[readCount];
				Array.Copy(buffer, 0, res, 0, readCount);
				return res;
			}
			catch
			{
				return UByteString.EmptyByteArray;
			}
		}

		public int ReadInto(byte[] buffer)
		{
			try
			{
				return _stream.Read(buffer, 0, buffer.Length);
			}
			catch
			{
				// -1 marks an exception, which keeps it distinct from 0 for end of stream.
				return -1;
			}
		}

		public int ReadInto(byte[] buffer, int count)
		{
			try
			{
				return _stream.Read(buffer, 0, count);
			}
			catch
			{
				return -1;
			}
		}

		public int ReadInto(byte[] buffer, int offset, int count)
		{
			try
			{
				return _stream.Read(buffer, offset, count);
			}
			catch
			{
				return -1;
			}
		}

		public int ReadByte()
		{
			try
			{
				// End of stream still gives -1 from the stream, while an exception gives 0, the
				// same value as a read zero byte.
				return _stream.ReadByte();
			}
			catch
			{
				return 0;
			}
		}

		public bool Seek(long offset)
		{
			// The offset is measured from the start of the stream.
			return Seek(offset, SeekOrigin.Begin);
		}

		public bool Seek(long offset, SeekOrigin origin)
		{
			try
			{
				_stream.Seek(offset, origin);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool Write(byte[] buffer)
		{
			return Write(buffer, 0, buffer.Length);
		}

		public bool Write(byte[] buffer, int offset, int count)
		{
			try
			{
				_stream.Write(buffer, offset, count);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool WriteByte(byte data)
		{
			try
			{
				_stream.WriteByte(data);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool IsCastable(UCastType castType)
		{
			return castType == UCastType.String;
		}

		public USv CastTo(UCastType castType)
		{
			// Only the String cast is supported; any other type yields a default USv.
			if (castType != UCastType.String) return new USv();
			var hash = GetStreamHash();
			var pos = GetPosition();
			var len = GetLength();
			// The text shows the stream hash, position and length, each taking the fallback values
			// above when the stream cannot supply them.
			var str = UStringUtils.Sprintf("{Steam=%d,Pos=%lld,Len=%lld}", hash, pos, len);
			var res = new USv(str);
			return res;
		}

		public bool IsCloneable() => true;

		/// <summary>
		/// The new wrapper holds the same Stream object, not a copy, and its own IsDisposed flag
		/// starts false.
		/// </summary>
		public object CloneObj() => new UStreamRef(_stream);

		public Type CloneType() => typeof(UStreamRef);
	}
}

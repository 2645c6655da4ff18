/*
 * Keeps a growable bit vector in a UByteString, where bit 0 is the most significant bit of byte 0.
 * After each change the buffer is pulled back toward a minimum length. Set, Merge, Fill and the
 * bit setters all end in Compact, which trims trailing zero bytes but never leaves fewer than
 * _minimalSize bytes. The bit setters first grow the buffer through EnsureCapacity so the byte
 * they touch exists. HasHigher and Merge treat bytes missing on either side as zero.
 */
using System;
using System.Linq;
using Sputnik.LExtensions;

namespace Sputnik.LBinary
{
	public class UCompactVec
	{
		/// <summary>
		/// Floor for the buffer length; it is 8 unless a constructor is given another value.
		/// </summary>
		private readonly int _minimalSize;

		// If trailing bytes are zero, it won't write them (to save space if size of vector is large),
		// but can write if capacity is lower
		private UByteString _data;

		public UCompactVec()
		{
			_minimalSize = 8;
			_data = new UByteString(_minimalSize);
		}

		public UCompactVec(int minSize)
		{
			_minimalSize = minSize;
			_data = new UByteString(_minimalSize);
		}

		public UCompactVec(byte[] data)
		{
			_minimalSize = 8;
			// The buffer starts at least as long as the input so Set can copy it without growing;
			// shorter inputs are padded up to the minimum.
			var length = Math.Max(data.Length, _minimalSize);
			_data = new UByteString(length);
			Set(data);
		}

		public UCompactVec(int minSize, byte[] data)
		{
			_minimalSize = minSize;
			var length = Math.Max(data.Length, _minimalSize);
			_data = new UByteString(length);
			Set(data);
		}

		public byte[] Raw => _data.Data;

		/// <summary>
		/// A buffer of up to _minimalSize bytes is returned as the live array; a longer one goes
		/// through Resize to exactly _minimalSize, so bits past that byte count are left out.
		/// </summary>
		public byte[] RawMinimal => _data.Data.Length <= _minimalSize ? _data.Data : _data.Data.Resize(_minimalSize);

		private static readonly UByteString Trim = new UByteString((byte)0, 1);

		public bool IsEmpty => _data.Data.All(b => b == 0);

		public void EnsureCapacity(int offset)
		{
			var cap = UVec.RequiredCapacity(_data.Length, offset, 1);
			if (cap > _data.Length) _data.Length = cap;
		}

		public void Compact()
		{
			// Equal length needs no work; a shorter buffer is only grown, since trimming it could
			// only drop it further below the minimum.
			if (_data.Length == _minimalSize) return;
			if (_data.Length < _minimalSize)
			{
				_data.Length = _minimalSize;
				return;
			}

			_data = _data.TrimEnd(Trim);
			// Trimming a mostly-zero vector can fall below the floor, so it is padded back to
			// _minimalSize.
			if (_data.Length < _minimalSize) _data.Length = _minimalSize;
		}

		public void Clear()
		{
			_data?.Dispose();
			_data = new UByteString(_minimalSize);
		}

		public void Fill()
		{
			for (var i = 0; i < _data.Length; i++) _data[i] = 0xFF;
			Compact();
		}

		public void Set(byte[] data)
		{
			if (data.Length > _data.Length) _data.Length = data.Length;
			// A shorter input swaps in a fresh buffer so that old bytes past its end do not
			// survive.
			if (data.Length < _data.Length) _data = new UByteString(Math.Max(_minimalSize, data.Length));
			for (var i = 0; i < _data.Length; i++) _data[i] = 0;
			for (var i = 0; i < _data.Length && i < data.Length; i++) _data[i] = data[i];
			Compact();
		}

		public void Merge(byte[] data)
		{
			if (data.Length > _data.Length) _data.Length = data.Length;
			for (var i = 0; i < _data.Length; i++)
			{
				var lhs = i >= data.Length ? 0 : data[i];
				var rhs = i >= _data.Length ? 0 : _data[i];
				// must holds the bits set in data but not here, so adding it works like OR: 0x0F
				// merged into 0x05 gives must 0x0A, and 0x05 + 0x0A = 0x0F with no carry.
				var must = lhs & ~rhs;
				if (must > 0) _data[i] += (byte)must;
			}

			Compact();
		}

		/// <summary>
		///     Checks if a vector `data` has any bit set that is not set in this one
		/// </summary>
		public bool HasHigher(byte[] data)
		{
			for (int i = 0, n = Math.Max(_data.Length, data.Length); i < n; i++)
			{
				var lhs = i >= data.Length ? 0 : data[i];
				var rhs = i >= _data.Length ? 0 : _data[i];
				var must = lhs & ~rhs;
				if (must != 0) return true;
			}

			return false;
		}

		public unsafe void ClearBit(int index)
		{
			EnsureCapacity(index);
			fixed (byte* b = _data.Data)
			{
				// Index 10 selects byte 1 and mask 1 << 5 (0x20), because bits are counted from
				// the most significant bit of each byte.
				var ptr = b + (index >> 3);
				*ptr &= (byte)(*ptr & ~(1 << (7 - (index & 7))));
			}

			Compact();
		}

		public unsafe int GetBit(int index)
		{
			var end = UVec.RequiredCapacity(_data.Length, index, 1);
			// An index past the buffer reads as clear, and the buffer is not grown.
			if (end > _data.Length)
				return 0;
			fixed (byte* b = _data.Data)
			{
				var bit = b[index >> 3] >> (7 - (index & 7)) & 1;
				return bit;
			}
		}

		public unsafe void SetBit(int index)
		{
			EnsureCapacity(index);
			fixed (byte* b = _data.Data)
			{
				var ptr = b + (index >> 3);
				*ptr |= (byte)(1 << (7 - (index & 7)));
			}

			Compact();
		}

		public unsafe void SetBit(int index, bool setTo)
		{
			EnsureCapacity(index);
			fixed (byte* b = _data.Data)
			{
				if (setTo)
				{
					var ptr = b + (index >> 3);
					*ptr |= (byte)(1 << (7 - (index & 7)));
				}
				else
				{
					var ptr = b + (index >> 3);
					*ptr &= (byte)~(1 << (7 - (index & 7)));
				}
			}

			Compact();
		}

		public unsafe void InvertBit(int index)
		{
			EnsureCapacity(index);
			fixed (byte* b = _data.Data)
			{
				var ptr = b + (index >> 3);
				*ptr = (byte)(*ptr ^ (byte)(1 << (7 - (index & 7))));
			}

			Compact();
		}

		public bool HasBit(int index) => GetBit(index) == 1;
	}
}

/*
 * Overlays one 8-byte block as every primitive numeric type, as two 32-bit halves and as eight
 * separate bytes, so a value written through one field can be read back through another. For
 * example, writing Single and then reading UInt32 gives the float's bit pattern. Swap16, Swap32
 * and Swap64 reverse the byte order of the low 2, 4 or 8 bytes in place. The FromByteArray and
 * ToByteArray methods copy bytes to and from arrays starting at B0, and FromByteArray zero-fills
 * whatever the source array lacks.
 */
using System;
using System.Runtime.InteropServices;
using Sputnik.LBinary;
using Sputnik.LUtils;

namespace Sputnik.LStructs
{
    /// <summary>
    /// Bit union for various types
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UBitUnion
    {
        [FieldOffset(0)]
        public bool Boolean;
        [FieldOffset(0)]
        public byte Byte;
        [FieldOffset(0)]
        public sbyte SByte;
        [FieldOffset(0)]
        public char Char;
        [FieldOffset(0)]
        public float Single;
        [FieldOffset(0)]
        public double Double;
        [FieldOffset(0)]
        public short Int16;
        [FieldOffset(0)]
        public int Int32;
        [FieldOffset(0)]
        public long Int64;
        [FieldOffset(0)]
        public ushort UInt16;
        [FieldOffset(0)]
        public uint UInt32;
        [FieldOffset(0)]
        public ulong UInt64;
        /// <summary>
        /// Covers bytes 0 to 3. On a little-endian machine this is the low 32 bits of UInt64, and
        /// HighUnsigned holds the upper 32 bits.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U4)]
        public uint LowUnsigned;
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.U4)]
        public uint HighUnsigned;
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U4)]
        public int LowSigned;
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.U4)]
        public int HighSigned;

        /// <summary>
        /// B0 to B7 address bytes by offset, not by significance. On a little-endian machine B0 is
        /// the least significant byte of Int32 or Int64.
        /// </summary>
        [FieldOffset(0)]
        public byte B0;
        [FieldOffset(1)]
        public byte B1;
        [FieldOffset(2)]
        public byte B2;
        [FieldOffset(3)]
        public byte B3;
        [FieldOffset(4)]
        public byte B4;
        [FieldOffset(5)]
        public byte B5;
        [FieldOffset(6)]
        public byte B6;
        [FieldOffset(7)]
        public byte B7;

        /// <summary>
        /// The reference field sits at offset 8, past the eight value bytes, so it never overlaps
        /// them. The runtime refuses to load a type in which a reference overlaps a value field.
        /// </summary>
        [FieldOffset(8)]
        public string String;

        //
        // byte order
        //
        public void Swap16()
        {
            // Works on an int copy of the value. For 0x1234 the right shift gives 0x12 and the
            // left shift gives 0x3400, so UInt16 becomes 0x3412. Bytes 2 to 7 are untouched.
            var tempByte = (UInt16 >> 8) & 0xFF;
            tempByte |= ((UInt16 << 8) & 0xFF00);
            UInt16 = (ushort)tempByte;
        }

        public void Swap32()
        {
            // First swaps the 16-bit halves and then the bytes within each half, so 0x11223344
            // becomes 0x33441122 and then 0x44332211.
            uint tempByte = (UInt32 & 0xFFFF0000) >> 16 | ((UInt32 & 0x0000FFFF) << 16);
            UInt32 = ((tempByte & 0xFF00FF00) >> 8) | ((tempByte & 0x00FF00FF) << 8);
        }

        public void Swap64()
        {
            // Uses the same scheme in three steps: swap the 32-bit halves, then the 16-bit pairs,
            // then the bytes. So 0x0102030405060708 ends as 0x0807060504030201.
            ulong tempByte = (UInt64 & 0xFFFFFFFF00000000) >> 32 | ((UInt64 & 0x00000000FFFFFFFF) << 32);
            tempByte = (tempByte & 0xFFFF0000FFFF0000) >> 16 | ((tempByte & 0x0000FFFF0000FFFF) << 16);
            UInt64 = (tempByte & 0xFF00FF00FF00FF00) >> 8 | ((tempByte & 0x00FF00FF00FF00FF) << 8);
        }

        //
        // pack/unpack to byte-arrays
        //
        public void FromByteArray(byte[] bytes)
        {
            FromByteArray(bytes, 0, bytes.Length);
        }

        public void FromByteArray(byte[] bytes, int size)
        {
            FromByteArray(bytes, 0, size);
        }

        /// <summary>
        /// Byte i is copied only when the array reaches index start+i and i is below size;
        /// otherwise it is zeroed, so all eight bytes are always overwritten. Example: {1,2,3} with
        /// start 1 and size 8 gives B0=2, B1=3 and B2 to B7 set to 0.
        /// </summary>
        public void FromByteArray(byte[] bytes, int start, int size)
        {
            // In this overload a null array is treated as empty, which zeroes every byte.
            bytes = bytes ?? new byte[0];
            B0 = (byte)(bytes.Length >= start + 1 && size >= 1 ? bytes[start] : 0);
            B1 = (byte)(bytes.Length >= start + 2 && size >= 2 ? bytes[start + 1] : 0);
            B2 = (byte)(bytes.Length >= start + 3 && size >= 3 ? bytes[start + 2] : 0);
            B3 = (byte)(bytes.Length >= start + 4 && size >= 4 ? bytes[start + 3] : 0);
            B4 = (byte)(bytes.Length >= start + 5 && size >= 5 ? bytes[start + 4] : 0);
            B5 = (byte)(bytes.Length >= start + 6 && size >= 6 ? bytes[start + 5] : 0);
            B6 = (byte)(bytes.Length >= start + 7 && size >= 7 ? bytes[start + 6] : 0);
            B7 = (byte)(bytes.Length >= start + 8 && size >= 8 ? bytes[start + 7] : 0);
        }

        public byte[] ToByteArray()
        {
            return new[]
            {
                B0, B1, B2, B3, B4, B5, B6, B7
            };
        }

        /// <summary>
        /// Sizes 1 to 8 return that many bytes from B0 upward. Any other size, including 0 or a
        /// negative number, gives an empty array.
        /// </summary>
        public byte[] ToByteArray(int size)
        {
            switch (size)
            {
                case 1: return new[] { B0 };
                case 2: return new[] { B0, B1 };
                case 3: return new[] { B0, B1, B2 };
                case 4: return new[] { B0, B1, B2, B3 };
                case 5: return new[] { B0, B1, B2, B3, B4 };
                case 6: return new[] { B0, B1, B2, B3, B4, B5 };
                case 7: return new[] { B0, B1, B2, B3, B4, B5, B6 };
                case 8: return new[] { B0, B1, B2, B3, B4, B5, B6, B7 };
            }

            return new byte[] { };
        }

        /// <summary>
        /// Passes the same eight-byte array that ToByteArray builds to UBinaryUtils.Reverse.
        /// </summary>
        public byte[] ToByteArrayRev()
        {
            return UBinaryUtils.Reverse(ToByteArray());
        }

        public byte[] ToByteArrayRev(int size)
        {
            return UBinaryUtils.Reverse(ToByteArray(size));
        }
    }
}

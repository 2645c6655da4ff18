/*
 * Overlays one 8-byte value as signed and unsigned 64-bit quads and as signed and unsigned 32-bit
 * low and high halves, so a value written through one view can be read through another. Each
 * constructor zeroes the other fields, because a struct constructor must assign every field. It
 * then writes the given value last, so the zeroing cannot wipe it.
 */
using System.Runtime.InteropServices;

namespace Sputnik.LStructs
{
    [StructLayout(LayoutKind.Explicit)]
    public struct UMultiInt
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U8)]
        public long SQuad;
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U8)]
        public ulong Quad;

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U4)]
        public uint Low;
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U4)]
        public int SLow;

        /// <summary>
        /// Covers bytes 4 to 7. On a little-endian machine this is the upper 32 bits of Quad, so
        /// new UMultiInt(1u, 2u).Quad is 0x0000000200000001.
        /// </summary>
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.U4)]
        public uint High;
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.U4)]
        public int SHigh;

        public UMultiInt(uint low, uint high)
        {
            SQuad = 0;
            Quad = 0;
            SLow = 0;
            SHigh = 0;
            Low = low;
            High = high;
        }

        public UMultiInt(int low, int high)
        {
            SQuad = 0;
            Quad = 0;
            Low = 0;
            High = 0;
            SLow = low;
            SHigh = high;
        }

        public UMultiInt(ulong value)
        {
            SQuad = 0;
            Low = 0;
            High = 0;
            SLow = 0;
            SHigh = 0;
            Quad = value;
        }

        public UMultiInt(long value)
        {
            Quad = 0;
            Low = 0;
            High = 0;
            SLow = 0;
            SHigh = 0;
            SQuad = value;
        }

        public UMultiInt(UFileTime ft)
        {
            SQuad = 0;
            Quad = 0;
            SLow = 0;
            SHigh = 0;
            Low = ft.dwLowDateTime;
            High = ft.dwHighDateTime;
        }
    }
}

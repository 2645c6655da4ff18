using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik.LMarshal
{
    /// <summary>
    /// Sizes of the primitive types as they are laid out in raw memory, and reads and writes of
    /// those types through unmanaged pointers. Every offset is counted in bytes from the pointer.
    /// </summary>
    public static class UMarshalHelper
    {
        public const int BoolSize = sizeof(bool);
        public const int AsciiCharSize = sizeof(byte);
        public const int UnicodeCharSize = sizeof(char);
        public const int ByteSize = sizeof(byte);
        public const int SByteSize = sizeof(sbyte);
        public const int Int16Size = sizeof(short);
        public const int UInt16Size = sizeof(ushort);
        public const int Int32Size = sizeof(int);
        public const int UInt32Size = sizeof(uint);
        public const int Int64Size = sizeof(long);
        public const int UInt64Size = sizeof(ulong);
        public const int FloatSize = sizeof(float);
        public const int DoubleSize = sizeof(double);
        public static readonly int IntPtrSize = IntPtr.Size;
        public static readonly int UIntPtrSize = UIntPtr.Size;

        /// <summary>
        /// Sizes of the blocks handed out by MemAlloc and MemRealloc, so a grown block can have
        /// its new tail filled. Blocks allocated elsewhere are not in here.
        /// </summary>
        private static readonly Dictionary<IntPtr, int> AllocatedSizes = new Dictionary<IntPtr, int>();
        private static readonly object AllocatedLock = new object();

        #region Memory

        /// <summary>
        /// Allocates size bytes of unmanaged memory, every byte set to initializationValue. A size
        /// below one, or a failed allocation, gives IntPtr.Zero.
        /// </summary>
        public static IntPtr MemAlloc(int size, byte initializationValue = 0)
        {
            if (size <= 0)
                return IntPtr.Zero;

            IntPtr ptr;
            try
            {
                ptr = Marshal.AllocHGlobal(size);
            }
            catch (OutOfMemoryException)
            {
                return IntPtr.Zero;
            }

            MemSet(ptr, initializationValue, 0, size);
            lock (AllocatedLock)
            {
                AllocatedSizes[ptr] = size;
            }
            return ptr;
        }

        /// <summary>
        /// Frees a block from MemAlloc or MemRealloc. A null pointer gives false and nothing is
        /// freed.
        /// </summary>
        public static bool MemFree(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return false;

            lock (AllocatedLock)
            {
                AllocatedSizes.Remove(ptr);
            }
            Marshal.FreeHGlobal(ptr);
            return true;
        }

        /// <summary>
        /// Resizes a block, keeping its contents up to the smaller of the two sizes. When the block
        /// came from MemAlloc the bytes added at the end are set to initializationValue. A null
        /// pointer allocates a new block, and a size below one frees the block and gives
        /// IntPtr.Zero. On failure the old block is left as it was and IntPtr.Zero is returned.
        /// </summary>
        public static IntPtr MemRealloc(IntPtr ptr, int size, byte initializationValue = 0)
        {
            if (ptr == IntPtr.Zero)
                return MemAlloc(size, initializationValue);

            if (size <= 0)
            {
                MemFree(ptr);
                return IntPtr.Zero;
            }

            int oldSize;
            bool known;
            lock (AllocatedLock)
            {
                known = AllocatedSizes.TryGetValue(ptr, out oldSize);
            }

            IntPtr result;
            try
            {
                result = Marshal.ReAllocHGlobal(ptr, (IntPtr)size);
            }
            catch (OutOfMemoryException)
            {
                return IntPtr.Zero;
            }

            if (known && size > oldSize)
                MemSet(result, initializationValue, oldSize, size - oldSize);

            lock (AllocatedLock)
            {
                AllocatedSizes.Remove(ptr);
                AllocatedSizes[result] = size;
            }
            return result;
        }

        /// <summary>
        /// Sets count bytes, starting offset bytes past ptr, to value.
        /// </summary>
        public static void MemSet(IntPtr ptr, byte value, int offset, int count)
        {
            for (int i = 0; i < count; ++i)
                Marshal.WriteByte(ptr, offset + i, value);
        }

        #endregion

        #region Read

        public static byte[] ReadBytes(IntPtr ptr, int count, int offset = 0)
        {
            if (count <= 0)
                return new byte[0];

            var result = new byte[count];
            Marshal.Copy(ptr + offset, result, 0, count);
            return result;
        }

        /// <summary>
        /// A single byte widened to a char, so only codes 0 to 255 come back.
        /// </summary>
        public static char ReadCharAscii(IntPtr ptr, int offset = 0)
        {
            return (char)Marshal.ReadByte(ptr, offset);
        }

        /// <summary>
        /// A two-byte UTF-16 code unit.
        /// </summary>
        public static char ReadChar(IntPtr ptr, int offset = 0)
        {
            return (char)(ushort)Marshal.ReadInt16(ptr, offset);
        }

        public static byte ReadByte(IntPtr ptr, int offset = 0)
        {
            return Marshal.ReadByte(ptr, offset);
        }

        public static sbyte ReadSByte(IntPtr ptr, int offset = 0)
        {
            return (sbyte)Marshal.ReadByte(ptr, offset);
        }

        public static short ReadInt16(IntPtr ptr, int offset = 0)
        {
            return Marshal.ReadInt16(ptr, offset);
        }

        public static ushort ReadUInt16(IntPtr ptr, int offset = 0)
        {
            return (ushort)Marshal.ReadInt16(ptr, offset);
        }

        public static int ReadInt32(IntPtr ptr, int offset = 0)
        {
            return Marshal.ReadInt32(ptr, offset);
        }

        public static uint ReadUInt32(IntPtr ptr, int offset = 0)
        {
            return (uint)Marshal.ReadInt32(ptr, offset);
        }

        public static long ReadInt64(IntPtr ptr, int offset = 0)
        {
            return Marshal.ReadInt64(ptr, offset);
        }

        public static ulong ReadUInt64(IntPtr ptr, int offset = 0)
        {
            return (ulong)Marshal.ReadInt64(ptr, offset);
        }

        public static float ReadFloat(IntPtr ptr, int offset = 0)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(ptr, offset)), 0);
        }

        public static double ReadDouble(IntPtr ptr, int offset = 0)
        {
            return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(ptr, offset));
        }

        public static IntPtr ReadIntPtr(IntPtr ptr, int offset = 0)
        {
            return Marshal.ReadIntPtr(ptr, offset);
        }

        public static UIntPtr ReadUIntPtr(IntPtr ptr, int offset = 0)
        {
            // The pointer bits are reinterpreted, not converted, so a value with the top bit set
            // comes back unchanged.
            IntPtr raw = Marshal.ReadIntPtr(ptr, offset);
            return IntPtr.Size == 8 ? (UIntPtr)(ulong)raw.ToInt64() : (UIntPtr)(uint)raw.ToInt32();
        }

        #endregion

        #region Write

        public static void WriteBytes(IntPtr ptr, byte[] data, int offset = 0)
        {
            if (data == null || data.Length == 0)
                return;

            Marshal.Copy(data, 0, ptr + offset, data.Length);
        }

        /// <summary>
        /// Only the low byte of the char is stored.
        /// </summary>
        public static void WriteCharAscii(IntPtr ptr, char value, int offset = 0)
        {
            Marshal.WriteByte(ptr, offset, (byte)value);
        }

        public static void WriteChar(IntPtr ptr, char value, int offset = 0)
        {
            Marshal.WriteInt16(ptr, offset, (short)value);
        }

        public static void WriteByte(IntPtr ptr, byte value, int offset = 0)
        {
            Marshal.WriteByte(ptr, offset, value);
        }

        public static void WriteSByte(IntPtr ptr, sbyte value, int offset = 0)
        {
            Marshal.WriteByte(ptr, offset, (byte)value);
        }

        public static void WriteInt16(IntPtr ptr, short value, int offset = 0)
        {
            Marshal.WriteInt16(ptr, offset, value);
        }

        public static void WriteUInt16(IntPtr ptr, ushort value, int offset = 0)
        {
            Marshal.WriteInt16(ptr, offset, (short)value);
        }

        public static void WriteInt32(IntPtr ptr, int value, int offset = 0)
        {
            Marshal.WriteInt32(ptr, offset, value);
        }

        public static void WriteUInt32(IntPtr ptr, uint value, int offset = 0)
        {
            Marshal.WriteInt32(ptr, offset, (int)value);
        }

        public static void WriteInt64(IntPtr ptr, long value, int offset = 0)
        {
            Marshal.WriteInt64(ptr, offset, value);
        }

        public static void WriteUInt64(IntPtr ptr, ulong value, int offset = 0)
        {
            Marshal.WriteInt64(ptr, offset, (long)value);
        }

        public static void WriteFloat(IntPtr ptr, float value, int offset = 0)
        {
            Marshal.WriteInt32(ptr, offset, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        }

        public static void WriteDouble(IntPtr ptr, double value, int offset = 0)
        {
            Marshal.WriteInt64(ptr, offset, BitConverter.DoubleToInt64Bits(value));
        }

        public static void WriteIntPtr(IntPtr ptr, IntPtr value, int offset = 0)
        {
            Marshal.WriteIntPtr(ptr, offset, value);
        }

        public static void WriteUIntPtr(IntPtr ptr, UIntPtr value, int offset = 0)
        {
            IntPtr raw = IntPtr.Size == 8 ? (IntPtr)(long)value.ToUInt64() : (IntPtr)(int)value.ToUInt32();
            Marshal.WriteIntPtr(ptr, offset, raw);
        }

        #endregion
    }
}

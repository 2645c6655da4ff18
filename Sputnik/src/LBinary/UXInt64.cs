using System.Linq;

namespace Sputnik.LBinary
{
    /// <summary>
    /// Variable-length unsigned integer that shares the leading prefix bits structure of UXInt32,
    /// extended to 64-bit values.
    /// </summary>
    public class UXInt64
    {
        /// <summary>
        /// Decoded or to-be-encoded value; the byte count is chosen from it in ToBinary.
        /// </summary>
        public ulong Value;

        public UXInt64(ulong value)
        {
            Value = value;
        }

        public UXInt64(byte[] value)
        {
            FromBinary(value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// This returns a big-endian
        /// </summary>
        public byte[] ToBinary()
        {
            // The first byte's high bits mark the length: 0xxxxxxx is one byte, 10 two, 110 four,
            // 1110 eight. A 0xF0 marker byte then eight raw bytes covers the rest.
            if (Value <= 0x7F) // 7bit
            {
                return UBitConverter.Pack("C", 0 + Value);
            }
            else if (Value <= 0x3FFF) // 14bit
            {
                // For example, 300 (0x012C) becomes the bytes 81 2C.
                return UBitConverter.Pack("n", 0x8000 | Value);
            }
            else if (Value <= 0x1FFFFFFF) // 29bit
            {
                // For example, 0x12345 becomes C0 01 23 45.
                return UBitConverter.Pack("N", 0xC0000000 | Value);
            }
            else if (Value <= 0x0FFFFFFFFFFFFFFF) // 60bit
            {
                return UBitConverter.Pack("K", 0xE000000000000000 | Value);
            }
            else
            {
                // Values above 60 bits cannot share a word with the prefix, so they take nine
                // bytes.
                using (UByteBuffer buffer = new UByteBuffer())
                {
                    buffer.Append(UBitConverter.Pack("C", 0xF0));
                    buffer.Append(UBitConverter.Pack("K", Value));
                    return buffer.ReadAll();
                }
            }
        }

        public void FromBinary(byte[] data)
        {
            using (UByteBuffer buffer = new UByteBuffer(data))
            {
                var result = FromBinary(buffer);
                Value = result.Value;
            }
        }

        /// <summary>
        /// Reads one encoded value starting at the buffer's position and leaves the position just
        /// past it.
        /// </summary>
        public static UXInt64 FromBinary(UByteBuffer buffer)
        {
            int oldPos;
            var data = buffer.Read(1);
            ulong value = data[0];
            // A first byte below 0x80 matches no case and is itself the value.
            switch (value & 0xF0)
            { 
                case 0xF0:
                    value = buffer.ReadUnpack('K').ToUInt64();
                    break;
                case 0xE0:
                    // The prefix byte is already consumed, so the whole word is re-read from one
                    // position back. The position is then restored and moved past the remaining
                    // bytes.
                    oldPos = buffer.GetPos();
                    data = buffer.Read(buffer.GetPos() - 1, 8);
                    value = UBitConverter.UnpackSingle("K", 0, data).ToUInt64();
                    // Strips the three prefix bits.
                    value &= 0x1FFFFFFFFFFFFFFF;
                    buffer.SetPos(oldPos);
                    buffer.IncPosBy(7);
                    break;
                case 0xC0:
                // A 29-bit value's highest bit falls in the marker nibble, so both C and D mark
                // the four-byte form.
                case 0xD0:
                    oldPos = buffer.GetPos();
                    data = buffer.Read(buffer.GetPos() - 1, 4);
                    value = UBitConverter.UnpackSingle("N", 0, data).ToUInt64();
                    value &= 0x1FFFFFFF;
                    buffer.SetPos(oldPos);
                    buffer.IncPosBy(3);
                    break;
                case 0x80:
                // With 14 bits, the two high value bits share the marker nibble, so 8 to B all
                // mark the two-byte form.
                case 0x90:
                case 0xA0:
                case 0xB0:
                    oldPos = buffer.GetPos();
                    data = buffer.Read(buffer.GetPos() - 1, 2);
                    value = UBitConverter.UnpackSingle("n", 0, data).ToUInt64();
                    value &= 0x3FFF;
                    buffer.SetPos(oldPos);
                    buffer.IncPos();
                    break;
            }
            return new UXInt64(value);
        }
    }
}

/*
 * Encodes an unsigned 32-bit value in one, two, four or five big-endian bytes, with the first
 * byte's high bits giving the length: 0 for one byte, 10 for two, 110 for four, and a 0xE0 marker
 * before four raw bytes otherwise. The static FromBinary reads one value from a shared UByteBuffer
 * and leaves its position after that value.
 */
using System.Linq;

namespace Sputnik.LBinary
{
    public class UXInt32
    {
        public uint Value;

        public UXInt32(uint value)
        {
            Value = value;
        }

        public UXInt32(byte[] value)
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
            // For example, 200 fails this test but fits 14 bits, so it is written as 0x8000|200 =
            // 0x80C8.
            if (Value <= 0x7F) // 7bit
            {
                return UBitConverter.Pack("C", 0 + Value);
            }
            else if (Value <= 0x3FFF) // 14bit
            {
                return UBitConverter.Pack("n", 0x8000 | Value);
            }
            else if (Value <= 0x1FFFFFFF) // 29bit
            {
                return UBitConverter.Pack("N", 0xC0000000 | Value);
            } 
            else
            {
                using (UByteBuffer buffer = new UByteBuffer())
                {
                    buffer.Append(UBitConverter.Pack("C", 0xE0));
                    buffer.Append(UBitConverter.Pack("N", Value));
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

        public static UXInt32 FromBinary(UByteBuffer buffer)
        {
            int oldPos;
            var data = buffer.Read(1);
            uint value = data[0];
            // The mask keeps three prefix bits, and bytes below 0x80 match no case, so they are
            // the value as read.
            switch (value & 0xE0)
            { 
                case 0xE0:
                    data = buffer.Read(4);
                    value = UBitConverter.UnpackSingle("N", 0, data).ToUInt32();
                    break;
                case 0xC0:
                    oldPos = buffer.GetPos();
                    // Rereading from the prefix byte puts it in the word, and the next mask strips
                    // it.
                    data = buffer.Read(buffer.GetPos() - 1, 4);

                    value = UBitConverter.UnpackSingle("N", 0, data).ToUInt32();

                    value &= 0x1FFFFFFF;

                    buffer.SetPos(oldPos);
                    // Moving back and then forward by three leaves the position just past the
                    // four-byte value.
                    buffer.IncPosBy(3);
                    break;
                // Prefix 10 matches twice, because the third masked bit is part of the value.
                case 0x80:
                case 0xA0:
                    oldPos = buffer.GetPos();
                    data = buffer.Read(buffer.GetPos() - 1, 2);
                    value = UBitConverter.UnpackSingle("n", 0, data).ToUInt32();
                    value &= 0x3FFF;
                    buffer.SetPos(oldPos);
                    buffer.IncPos();
                    break;
            }
            return new UXInt32(value);
        }
    }
}

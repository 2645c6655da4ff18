using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LBinary
{
    /// <summary>
    /// A bit vector that grows as bits are set. Bit 0 is the highest bit of byte 0, so index 10 is
    /// mask 0x20 in byte 1, the same order UCompactVec uses. As serialized text it is the bytes in
    /// hex.
    /// </summary>
    public class UVec : IUObjSerializable
    {
        private byte[] _data;

        public UVec()
        {
            _data = new byte[0];
        }

        public UVec(byte[] data)
        {
            _data = UBinaryUtils.Copy(data);
        }

        public byte[] Data => _data;

        /// <summary>
        /// The number of bytes needed to hold count bits starting at bit index, but never less
        /// than currentLength. Example: 2 bytes, index 20, count 1 gives 3.
        /// </summary>
        public static int RequiredCapacity(int currentLength, int index, int count)
        {
            if (index < 0 || count <= 0)
                return currentLength;

            long needed = ((long)index + count + 7) / 8;
            return (int)Math.Max(currentLength, Math.Min(needed, int.MaxValue));
        }

        /// <summary>
        /// Bits past the end read as false.
        /// </summary>
        public bool GetBit(int index)
        {
            if (index < 0 || RequiredCapacity(_data.Length, index, 1) > _data.Length)
                return false;
            return (_data[index >> 3] & (0x80 >> (index & 7))) != 0;
        }

        /// <summary>
        /// Grows the vector as needed to hold the bit.
        /// </summary>
        public void SetBit(int index, bool value = true)
        {
            if (index < 0)
                return;

            int capacity = RequiredCapacity(_data.Length, index, 1);
            if (capacity > _data.Length)
            {
                if (!value)
                    return;
                Array.Resize(ref _data, capacity);
            }

            byte mask = (byte)(0x80 >> (index & 7));
            if (value)
                _data[index >> 3] |= mask;
            else
                _data[index >> 3] &= (byte)~mask;
        }

        public void ClearBit(int index)
        {
            SetBit(index, false);
        }

        #region IUObjSerializable

        public string SerializableNameObj()
        {
            return "Vec";
        }

        public string SerializeObj(UStack stack)
        {
            return UBinaryUtils.BinToHexString(_data, "");
        }

        public void UnserializeObj(string data, UStack stack)
        {
            _data = UBinaryUtils.HexStringToBin(data);
        }

        #endregion
    }
}

using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LBinary
{
    /// <summary>
    /// A bit vector held as bytes. Bit 0 is the highest bit of byte 0, so index 10 is mask 0x20 in
    /// byte 1, the same order UCompactVec uses. As serialized text it is the bytes in hex.
    /// </summary>
    public class UVec : IUObjSerializable
    {
        private byte[] _data;

        public UVec()
        {
            _data = new byte[0];
        }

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

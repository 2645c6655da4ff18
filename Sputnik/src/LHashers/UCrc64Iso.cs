using System;
using System.Security.Cryptography;

namespace Sputnik.LHashers
{
    /// <summary>
    /// CRC-64 with the ISO 3309 polynomial (reflected 0xD800000000000000, initial value and final
    /// xor all ones). The digest is the eight bytes of the checksum, most significant first;
    /// Checksum gives the value itself.
    /// </summary>
    public class UCrc64Iso : HashAlgorithm
    {
        public const ulong Polynomial = 0xD800000000000000uL;
        public const ulong Seed = 0xFFFFFFFFFFFFFFFFuL;

        private static readonly ulong[] Table = BuildTable();

        private ulong _hash;

        public UCrc64Iso()
        {
            HashSizeValue = 64;
            Initialize();
        }

        /// <summary>
        /// The finished checksum of the data hashed so far.
        /// </summary>
        public ulong Checksum => _hash ^ Seed;

        public override void Initialize()
        {
            _hash = Seed;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            _hash = Update(_hash, array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            ulong value = Checksum;
            var result = new byte[8];
            for (int i = 0; i < 8; ++i)
                result[i] = (byte)(value >> (56 - i * 8));
            return result;
        }

        /// <summary>
        /// The checksum of the whole array in one call. Example: the ASCII text "123456789" gives
        /// 0xB90956C775A41001.
        /// </summary>
        public static ulong Compute(byte[] data)
        {
            if (data == null)
                return 0;
            return Update(Seed, data, 0, data.Length) ^ Seed;
        }

        private static ulong Update(ulong crc, byte[] data, int start, int count)
        {
            for (int i = start; i < start + count; ++i)
                crc = (crc >> 8) ^ Table[(crc ^ data[i]) & 0xFF];
            return crc;
        }

        private static ulong[] BuildTable()
        {
            var table = new ulong[256];
            for (ulong i = 0; i < 256; ++i)
            {
                ulong entry = i;
                for (int j = 0; j < 8; ++j)
                    entry = (entry & 1) != 0 ? (entry >> 1) ^ Polynomial : entry >> 1;
                table[i] = entry;
            }
            return table;
        }
    }
}

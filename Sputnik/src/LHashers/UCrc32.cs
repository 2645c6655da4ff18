using System;
using System.Security.Cryptography;

namespace Sputnik.LHashers
{
    /// <summary>
    /// CRC-32 as used by zip and PNG (reflected polynomial 0xEDB88320, initial value and final xor
    /// 0xFFFFFFFF). The digest is the four bytes of the checksum, most significant first; Checksum
    /// gives the value itself.
    /// </summary>
    public class UCrc32 : HashAlgorithm
    {
        public const uint Polynomial = 0xEDB88320u;
        public const uint Seed = 0xFFFFFFFFu;

        private static readonly uint[] Table = BuildTable();

        private uint _hash;

        public UCrc32()
        {
            HashSizeValue = 32;
            Initialize();
        }

        /// <summary>
        /// The finished checksum of the data hashed so far.
        /// </summary>
        public uint Checksum => _hash ^ Seed;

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
            uint value = Checksum;
            return new[]
            {
                (byte)(value >> 24),
                (byte)(value >> 16),
                (byte)(value >> 8),
                (byte)value
            };
        }

        /// <summary>
        /// The checksum of the whole array in one call. Example: the ASCII text "123456789" gives
        /// 0xCBF43926.
        /// </summary>
        public static uint Compute(byte[] data)
        {
            if (data == null)
                return 0;
            return Update(Seed, data, 0, data.Length) ^ Seed;
        }

        private static uint Update(uint crc, byte[] data, int start, int count)
        {
            for (int i = start; i < start + count; ++i)
                crc = (crc >> 8) ^ Table[(crc ^ data[i]) & 0xFF];
            return crc;
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; ++i)
            {
                uint entry = i;
                for (int j = 0; j < 8; ++j)
                    entry = (entry & 1) != 0 ? (entry >> 1) ^ Polynomial : entry >> 1;
                table[i] = entry;
            }
            return table;
        }
    }
}

namespace Sputnik.LHashers
{
    /// <summary>
    /// CRC-16 in its ARC form (reflected polynomial 0xA001, initial value 0, no final xor).
    /// </summary>
    public static class UCrc16
    {
        public const ushort Polynomial = 0xA001;

        private static readonly ushort[] Table = BuildTable();

        /// <summary>
        /// Example: the ASCII text "123456789" gives 0xBB3D; null or empty data gives 0.
        /// </summary>
        public static ushort ComputeChecksum(byte[] bytes)
        {
            if (bytes == null)
                return 0;

            ushort crc = 0;
            foreach (byte b in bytes)
                crc = (ushort)((crc >> 8) ^ Table[(crc ^ b) & 0xFF]);
            return crc;
        }

        private static ushort[] BuildTable()
        {
            var table = new ushort[256];
            for (int i = 0; i < 256; ++i)
            {
                int entry = i;
                for (int j = 0; j < 8; ++j)
                    entry = (entry & 1) != 0 ? (entry >> 1) ^ Polynomial : entry >> 1;
                table[i] = (ushort)entry;
            }
            return table;
        }
    }
}

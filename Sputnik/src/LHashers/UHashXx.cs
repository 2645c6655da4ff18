using System.IO;
using HashDepot;

namespace Sputnik.LHashers
{
    /// <summary>
    /// xxHash checksums, computed by the HashDepot library. Null input hashes like empty input.
    /// </summary>
    public static class UHashXx
    {
        public static uint Hash32(byte[] data, uint seed = 0)
        {
            return XXHash.Hash32(data ?? new byte[0], seed);
        }

        public static uint Hash32(Stream stream, uint seed = 0)
        {
            return XXHash.Hash32(stream, seed);
        }

        public static ulong Hash64(byte[] data, ulong seed = 0)
        {
            return XXHash.Hash64(data ?? new byte[0], seed);
        }

        public static ulong Hash64(Stream stream, ulong seed = 0)
        {
            return XXHash.Hash64(stream, seed);
        }
    }
}

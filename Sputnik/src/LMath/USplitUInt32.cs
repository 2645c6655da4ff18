namespace Sputnik.LMath
{
    /// <summary>
    /// A 32-bit value that can also be read and written in parts. FlagA is the lowest byte, FlagB
    /// the next, FlagC the third and FlagD the highest; FlagE is the high 16 bits, so it covers
    /// FlagC and FlagD together. Setting a part keeps every other bit of Meta: with Meta 0x11223344,
    /// FlagA is 0x44, FlagD 0x11 and FlagE 0x1122.
    /// </summary>
    public class USplitUInt32
    {
        /// <summary>
        /// The whole value. A field, so derived types can pass it as an out argument.
        /// </summary>
        public uint Meta;

        public USplitUInt32()
        {
            Meta = 0;
        }

        /// <summary>
        /// Bits 0 to 7.
        /// </summary>
        public byte FlagA
        {
            get => (byte)(Meta & 0xFF);
            set => Meta = (Meta & 0xFFFFFF00u) | value;
        }

        /// <summary>
        /// Bits 8 to 15.
        /// </summary>
        public byte FlagB
        {
            get => (byte)((Meta >> 8) & 0xFF);
            set => Meta = (Meta & 0xFFFF00FFu) | ((uint)value << 8);
        }

        /// <summary>
        /// Bits 16 to 23, the low byte of FlagE.
        /// </summary>
        public byte FlagC
        {
            get => (byte)((Meta >> 16) & 0xFF);
            set => Meta = (Meta & 0xFF00FFFFu) | ((uint)value << 16);
        }

        /// <summary>
        /// Bits 24 to 31, the high byte of FlagE.
        /// </summary>
        public byte FlagD
        {
            get => (byte)(Meta >> 24);
            set => Meta = (Meta & 0x00FFFFFFu) | ((uint)value << 24);
        }

        /// <summary>
        /// Bits 16 to 31.
        /// </summary>
        public ushort FlagE
        {
            get => (ushort)(Meta >> 16);
            set => Meta = (Meta & 0x0000FFFFu) | ((uint)value << 16);
        }

    }
}

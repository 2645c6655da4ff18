namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library for packed colour integers. With mask888 the channels use eight
    /// bits each, as 0xRRGGBB; without it the colour is 16-bit RGB 565, red in the top five bits,
    /// green in the middle six and blue in the low five. Channels read back from 565 are scaled up
    /// to the full 0 to 255 range, so 0x1F red gives 255.
    /// </summary>
    public static class UColorUtils
    {
        /// <summary>
        /// Example: (255, 128, 0) gives 0xFF8000 with mask888 and 0xFC00 without.
        /// </summary>
        public static int Rgb(byte red, byte green, byte blue, bool mask888)
        {
            if (mask888)
                return (red << 16) | (green << 8) | blue;
            return ((red >> 3) << 11) | ((green >> 2) << 5) | (blue >> 3);
        }

        /// <summary>
        /// 0xAARRGGBB, the layout System.Drawing uses.
        /// </summary>
        public static int Argb(byte alpha, byte red, byte green, byte blue)
        {
            return (alpha << 24) | (red << 16) | (green << 8) | blue;
        }

        public static int GetRed(int rgb, bool mask888)
        {
            if (mask888)
                return (rgb >> 16) & 0xFF;
            return Expand5((rgb >> 11) & 0x1F);
        }

        public static int GetGreen(int rgb, bool mask888)
        {
            if (mask888)
                return (rgb >> 8) & 0xFF;
            int g = (rgb >> 5) & 0x3F;
            return (g << 2) | (g >> 4);
        }

        public static int GetBlue(int rgb, bool mask888)
        {
            if (mask888)
                return rgb & 0xFF;
            return Expand5(rgb & 0x1F);
        }

        /// <summary>
        /// The top byte of a 0xAARRGGBB colour.
        /// </summary>
        public static int GetAlpha(int argb)
        {
            return (argb >> 24) & 0xFF;
        }

        private static int Expand5(int value)
        {
            return (value << 3) | (value >> 2);
        }
    }
}

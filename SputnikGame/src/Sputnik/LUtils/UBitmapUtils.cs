using System.Drawing;
using System.IO;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Bitmap helpers for images loaded from resources.
    /// </summary>
    public static class UBitmapUtils
    {
        /// <summary>
        /// Decodes an image file held in memory (PNG, BMP, GIF, JPEG ...). The result is a copy
        /// that does not depend on the bytes or a stream staying alive, in 32 bpp ARGB so that it
        /// can be drawn on as well. Null or empty data gives null.
        /// </summary>
        public static Bitmap ByteArrayToBitmap(this byte[] data)
        {
            if (data == null || data.Length == 0)
            { return null; }

            using (MemoryStream stream = new MemoryStream(data, false))
            using (Image        image  = Image.FromStream(stream))
            { return new Bitmap(image); }
        }

        /// <summary>
        /// Draws the part of the image inside source at its natural size, with its top left corner
        /// at destination: source (0, 0, 10, 17) puts columns 0 to 9 at destination.X onward.
        /// </summary>
        public static void DrawImage(this Graphics g, Image image, Point destination, Rectangle source)
        {
            if (source.Width <= 0 || source.Height <= 0)
            { return; }

            g.DrawImage(image, new Rectangle(destination, source.Size), source, GraphicsUnit.Pixel);
        }
    }
}

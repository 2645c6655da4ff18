/*
 * Builds panel bitmaps filled with one colour, optionally with a solid border of a given
 * thickness, for use as widget backgrounds. The caller owns and disposes the returned Bitmap.
 */
using System.Drawing;

namespace SputnikGame.LWidgitSystem
{
    public static class UWidgitUtils
    {
        public static Bitmap MakePanel(int width, int height, Color color)
        {
            Bitmap  bmp = new Bitmap(width, height);

            // The colour is rebuilt from RGB only, so any alpha in the input is dropped and the
            // fill is fully opaque.
            using (Graphics     g     = Graphics.FromImage(bmp))
            using (SolidBrush   brush = new SolidBrush(Color.FromArgb(color.R, color.G, color.B)))
            { g.FillRectangle(brush, 0, 0, width, height); }

            return bmp;
        }

        public static Bitmap MakePanelWithBorder(int width, int height, Color color, int borderSize, Color borderColor)
        {
            Bitmap  bmp = new Bitmap(width, height);

            using (Graphics   g       = Graphics.FromImage(bmp))
            using (SolidBrush brushOn = new SolidBrush(Color.FromArgb(color.R, color.G, color.B)))
            using (SolidBrush brushBr = new SolidBrush(Color.FromArgb(borderColor.R, borderColor.G, borderColor.B)))
            {
                g.FillRectangle(brushOn, 0, 0, width, height);
                // Left, right, top and bottom strips are painted over the fill. The right and
                // bottom strips start borderSize in from the edge and overrun the bitmap, and the
                // overrun is clipped: with width 100 and border 3, the right strip covers columns
                // 97 to 99.
                g.FillRectangle(brushBr, 0, 0, borderSize, height);
                g.FillRectangle(brushBr, width - borderSize, 0, width, height);
                g.FillRectangle(brushBr, 0, 0, width, borderSize);
                g.FillRectangle(brushBr, 0, height - borderSize, width, height);
            }

            return bmp;
        }
    }
}

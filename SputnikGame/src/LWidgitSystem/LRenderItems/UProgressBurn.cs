/*
 * Draws a vertical burn gauge. The inactive slot image is drawn in full, and for a positive
 * progress the bottom `progress` pixel rows of the active image are drawn over it at the same
 * position, so the fill rises from the bottom. Both textures are loaded from resources on first
 * draw and cached in static fields shared by all callers. ProgressMax is the active image's
 * height, and it is 0 until a draw has loaded it.
 */
using Sputnik.LGenerics;
using Sputnik.LGraphics;
using Sputnik.LUtils;
using System.Drawing;

namespace SputnikGame.LWidgitSystem.LRenderItems {
    public class UProgressBurn {
        static Bitmap _burnActiveTex;
        static Bitmap _burnInactiveTex;
        static USafeDictionary<uint, Bitmap> _progress = new USafeDictionary<uint, Bitmap>();

        /// <summary>
        /// Reads the cached active texture, so this returns 0 until Draw has run once.
        /// </summary>
        public static int ProgressMax {
            get {
                return (_burnActiveTex?.Height) ?? 0;
            }
        }

        public static void Draw(Graphics g, int x, int y) {
            if (_burnActiveTex == null) {
                _burnActiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotActive.png", false, false));
            }

            if (_burnInactiveTex == null) {
                _burnInactiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotInactive.png", false, false));
            }

            g.DrawImage(_burnInactiveTex, new Point(x, y));
        }

        /// <summary>
        /// Progress counts pixel rows from the bottom. It is clamped to ProgressMax, and only
        /// positive values draw any fill.
        /// </summary>
        public static void Draw(Graphics g, int x, int y, int progress) {
            if (progress > ProgressMax) {
                progress = ProgressMax;
            }

            if (_burnActiveTex == null) {
                _burnActiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotActive.png", false, false));
            }

            if (_burnInactiveTex == null) {
                _burnInactiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotInactive.png", false, false));
            }

            // Source and destination both start `progress` rows above the bottom edge. For a
            // 14-pixel-high image with progress 5, rows 9–13 are copied to y + 9, which keeps the
            // fill anchored to the bottom.
            Rectangle arrowSrc = new Rectangle(0, _burnActiveTex.Height - progress, _burnActiveTex.Width, progress);
            Point arrowDst = new Point(x, y + _burnActiveTex.Height - progress);

            g.DrawImage(_burnInactiveTex, new Point(x, y));

            if (progress > 0) {
                g.DrawImage(_burnActiveTex, arrowDst, arrowSrc);
            }
        }
    }
}

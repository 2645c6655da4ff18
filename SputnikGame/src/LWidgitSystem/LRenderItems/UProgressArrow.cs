/*
 * Draws a horizontal progress arrow. The inactive arrow image is always drawn in full, and for a
 * positive progress the left `progress` pixel columns of the active image are drawn over it. Both
 * images are loaded from resources on first draw and cached in static fields that every caller
 * shares. ProgressMax is the active image's width, and it reads 0 until some draw has loaded that
 * image.
 */
using Sputnik.LGraphics;
using Sputnik.LUtils;
using System.Drawing;

namespace SputnikGame.LWidgitSystem.LRenderItems {
    public class UProgressArrow {
        static Bitmap _arrowActiveTex;
        static Bitmap _arrowInactiveTex;

        /// <summary>
        /// Reads the cached active texture, so this is 0 before the first Draw call has loaded it.
        /// </summary>
        public static int ProgressMax {
            get {
                return (_arrowActiveTex?.Width) ?? 0;
            }
        }

        /// <summary>
        /// Draws only the empty arrow, but still loads both textures so ProgressMax becomes
        /// available.
        /// </summary>
        public static void Draw(Graphics g, int x, int y) {
            if (_arrowInactiveTex == null) {
                _arrowInactiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/ArrowInactive.png", false, false));
            }

            if (_arrowActiveTex == null) {
                _arrowActiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/ArrowActive.png", false, false));
            }

            g.DrawImage(_arrowInactiveTex, new Point(x, y));
        }

        /// <summary>
        /// Progress is measured in pixel columns of the active image. Values above ProgressMax are
        /// clamped, and values of zero or below draw only the inactive arrow.
        /// </summary>
        public static void Draw(Graphics g, int x, int y, int progress) {
            if (progress > ProgressMax) {
                progress = ProgressMax;
            }

            if (_arrowInactiveTex == null) {
                _arrowInactiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/ArrowInactive.png", false, false));
            }

            if (_arrowActiveTex == null) {
                _arrowActiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/ArrowActive.png", false, false));
            }

            g.DrawImage(_arrowInactiveTex, new Point(x, y));

            // Takes the leftmost `progress` columns at full height. For example, progress 10
            // copies columns 0–9 of the active image to (x, y), so the fill grows left to right.
            Rectangle arrowSrc = new Rectangle(0, 0, progress, _arrowActiveTex.Height);
            Point arrowDst = new Point(x, y);

            g.DrawImage(_arrowInactiveTex, new Point(x, y));

            if (progress > 0) {
                g.DrawImage(_arrowActiveTex, arrowDst, arrowSrc);
            }
        }
    }
}

using Sputnik.LUtils;
using System.Drawing;

namespace SputnikGame.LWidgitSystem.LRenderItems {
    /// <summary>
    /// The small form of the burn indicator, for places with less room than a furnace's fuel
    /// slot: it fills from the bottom up like UProgressBurn, with its own smaller images.
    /// </summary>
    public class UProgressBurnSmall {
        static Bitmap _burnActiveTex;
        static Bitmap _burnInactiveTex;

        /// <summary>
        /// Progress is measured in pixels of the active texture's height; the textures are loaded
        /// here as well, so the value is right even before the first Draw.
        /// </summary>
        public static int ProgressMax {
            get {
                LoadTextures();
                return _burnActiveTex?.Height ?? 0;
            }
        }

        public static void Draw(Graphics g, int x, int y, int progress) {
            LoadTextures();

            if (progress > ProgressMax) {
                progress = ProgressMax;
            }

            // The bottom `progress` rows of the active image go over the inactive one: with a
            // 10-pixel-high texture and progress 4, rows 6 through 9 are drawn at y + 6.
            Rectangle burnSrc = new Rectangle(0, _burnActiveTex.Height - progress, _burnActiveTex.Width, progress);
            Point burnDst = new Point(x, y + _burnActiveTex.Height - progress);

            g.DrawImage(_burnInactiveTex, new Point(x, y));

            if (progress > 0) {
                g.DrawImage(_burnActiveTex, burnDst, burnSrc);
            }
        }

        static void LoadTextures() {
            if (_burnActiveTex == null) {
                _burnActiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotSmallActive.png", false, false));
            }

            if (_burnInactiveTex == null) {
                _burnInactiveTex = UBitmapUtils.ByteArrayToBitmap(Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Misc/BurnSlotSmallInactive.png", false, false));
            }
        }
    }
}

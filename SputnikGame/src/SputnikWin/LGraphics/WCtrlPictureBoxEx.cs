using System;
using System.Drawing;
using System.Windows.Forms;

namespace SputnikWin.LGraphics
{
    /// <summary>
    /// A picture box whose Image is a back buffer drawn by a callback: each paint clears the image
    /// to the background colour, lets the callback draw the frame into it, and then shows it.
    /// The owner assigns the first Image and calls Invalidate to get a new frame; on every resize
    /// the box replaces the Image with one of its own size.
    /// </summary>
    public class WCtrlPictureBoxEx : PictureBox
    {
        /// <summary>
        /// Draws one frame into the given graphics, whose bounds are the whole image; returns
        /// false when there is nothing to show, which leaves only the background on screen.
        /// </summary>
        private Func<Graphics, Rectangle, bool> _paint;

        public WCtrlPictureBoxEx()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Sets the callback that draws every frame.
        /// </summary>
        public void Init(Func<Graphics, Rectangle, bool> paint)
        {
            _paint = paint;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            if (Width > 0 && Height > 0) { Image = new Bitmap(Width, Height); }
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Image image = Image;

            if (_paint == null || image == null)
            {
                base.OnPaint(pe);
                return;
            }

            bool show;

            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(BackColor);
                show = _paint(g, new Rectangle(0, 0, image.Width, image.Height));
            }

            if (show)
            { base.OnPaint(pe); }
        }
    }
}

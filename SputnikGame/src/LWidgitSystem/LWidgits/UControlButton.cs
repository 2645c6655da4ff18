/*
 * A button widget that loads a normal and a hover image and sizes itself to the normal one. Each
 * Draw call checks whether the current mouse position falls inside Bounds and, if it does,
 * switches to the hover image and the hover text colour. The text is centred using the font's
 * measured size. The key, mouse, update and show/hide overrides only forward to the base widget.
 */
using System.Drawing;
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem.LWidgits
{
    public sealed class UControlButton : UWidgitBase
    {
        public string        Text       { get; set; }
        public USpriteFont   TextFont   { get; set; }
        public Color         TextColor  { get; set; }
        public Color         TextHoverColor { get; set; }
        public bool          Checked    { get; set; }
        public override bool HasFocus   { get; set; }
        public override Rectangle Bounds
        {
            // Bounds is rebuilt from X, Y, Width and Height on every read, so moving or resizing
            // the button changes hit testing with no extra bookkeeping.
            get => new Rectangle(X, Y, Width, Height);
        }
        private readonly Bitmap _tex;
        private readonly Bitmap _texHover;

        public UControlButton(IGame game, IWidgit parent, int x, int y, string text) : base(game)
        {
            Parent   = parent;
            HasFocus = true;
            Visible  = true;

            _tex = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Widgits/Button/Button.png", false, false));
            _texHover = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Widgits/Button/ButtonHover.png", false, false));

            Text           = text;
            TextColor      = Color.White;
            TextHoverColor = Color.Gold;
            TextFont       = USpriteFont.FontArial10B;
            Checked        = false;

            X      = x;
            Y      = y;
            // The size comes from the normal image only; the hover image is drawn at the same
            // origin and is not measured.
            Height = _tex.Height;
            Width  = _tex.Width;

            OnMove();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Draw(Graphics g)
        {
            if (!Visible)
            { return; }

            // Hover is decided here, at draw time, from the current mouse state rather than from
            // MouseMove events.
            UMouseState state = new UMouseState(UMouseState.CurrentMouseState, WrapperActual);
            
            g.DrawImage(Bounds.Contains(state.X, state.Y) ? _texHover :  _tex, X, Y);

            if (!string.IsNullOrEmpty(Text))
            {
                Size textsize = USpriteFont.MeasureString(TextFont, Text);
                Color textcol = Bounds.Contains(state.X, state.Y) ? TextHoverColor : TextColor;

                // Integer centring inside the image: with X 10, Width 100 and text width 40, the
                // text starts at 10 + 50 - 20 = 40. The vertical position uses _tex.Height, which
                // equals Height as set in the constructor.
                USpriteFont.DrawString(g, TextFont, Text, X + Width / 2 - textsize.Width / 2, Y + _tex.Height / 2 - textsize.Height / 2, textcol);
            }

            // The base draw runs after the image and text, so anything it paints lands on top of
            // them.
            base.Draw(g);
        }

        public override void KeyUp(UKeyEventArgs keyArgs)
        {
            base.KeyUp(keyArgs);
        }

        public override void KeyDown(UKeyEventArgs keyArgs)
        {
            base.KeyDown(keyArgs);
        }

        public override void MousePress(UMouseState state)
        {
            base.MousePress(state);
        }

        public override void MouseMove(UMouseState state)
        {
            base.MouseMove(state);
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }
    }
}

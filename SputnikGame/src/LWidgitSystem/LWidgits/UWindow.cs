/*
 * A movable window stacked from a title strip, a header, a body and an optional info strip, each a
 * bordered bitmap generated by InitWindow from the current colours. Draw paints the regions top to
 * bottom and raises one event per region with that region's inner rectangle, so that owners or
 * subclasses can draw the content. The title area also draws the icon, the title text and a close
 * button; a click on the button is detected by polling the mouse during Draw, not through
 * MousePress. InitWindow must run before Draw or the region rectangles are used, because both
 * dereference the bitmaps it creates. A left press on the title or header starts a drag, and
 * MouseMove keeps shifting the window until the button is released.
 */
using System.Drawing;
using System.Windows.Input;
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem.LWidgits
{
    /// <inheritdoc />
    /// <summary>
    /// Draws a window on the stage.
    /// </summary>
    public class UWindow : UWidgitBase
    {
        #region Private Variables

        /// <summary>
        /// DefaultTitleSize fixes the height of the title strip in InitWindow. The other constants
        /// are sizes that callers can pass to InitWindow.
        /// </summary>
        public const int DefaultWidth = 800;
        public const int DefaultTitleSize = 28;
        public const int DefaultHeaderSize = 44;
        public const int DefaultBodySize = 408;
        public const int DefaultInfoSize = 100;

        //---
        // Draggin control
        //--
        private bool _draggingWindow = false;

        //---
        // Include prefabs
        //--
        private USpriteFont _mapFont10B;

        //---
        // Textures
        //--
        private Bitmap _titleAreaTextureFocused;
        /// <summary>
        /// Both title bitmaps are built with the same size, so the other offsets use the focused
        /// one's height regardless of focus.
        /// </summary>
        private Bitmap _titleAreaTextureNotFocused;

        /// <summary>
        /// Rebuilt on each InitWindow call. _infoAreaTexture stays null when infoSize is not
        /// positive.
        /// </summary>
        private Bitmap _headerAreaTexture;
        private Bitmap _bodyAreaTexture;
        private Bitmap _infoAreaTexture;

        /// <summary>
        /// Loaded on the first InitWindow call only and kept across later calls.
        /// </summary>
        private Bitmap _xUpTexture;
        private Bitmap _xDownTexture;
        /// <summary>
        /// Remembers, from one frame to the next, that the close button was pressed. The window
        /// hides only when the button is released while still over it.
        /// </summary>
        private bool _xClickedDown = false;

        #endregion

        #region Properties

        /// <summary>
        /// The rectangle passed is the area the event applies to. Region events get it inset by the
        /// 1 px border.
        /// </summary>
        public delegate void XDrawEventHandler(IWidgit sender, Graphics g, Rectangle rect);

        /// <summary>
        /// OnDrawBegin and OnDrawFinish receive the full Bounds and bracket all the region drawing.
        /// </summary>
        public event XDrawEventHandler OnDrawBegin;
        public event XDrawEventHandler OnDrawTitle;
        public event XDrawEventHandler OnDrawHeader;
        public event XDrawEventHandler OnDrawBody;
        public event XDrawEventHandler OnDrawInfo;
        public event XDrawEventHandler OnDrawFinish;

        /// <summary>
        /// Icon to be shown in the title area.
        /// </summary>
        public Bitmap Icon { get; set; }

        /// <summary>
        /// Text in the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Color of the title area when it is focused.
        /// </summary>
        public Color ColorTitleFocused { get; set; }

        /// <summary>
        /// Color of the title area when it is not focused.
        /// </summary>
        public Color ColorTitleNotFocused { get; set; }

        /// <summary>
        /// Color of the header area.
        /// </summary>
        public Color ColorHeader { get; set; }

        /// <summary>
        /// Color of the body area.
        /// </summary>
        public Color ColorBody { get; set; }

        /// <summary>
        /// Color of the information area.
        /// </summary>
        public Color ColorInfo { get; set; }

        /// <summary>
        /// Color of window border.
        /// </summary>
        public Color ColorBorder { get; set; }

        /// <summary>
        /// The chosen width of the window (used in InitWindow).
        /// </summary>
        public int ChosenWidth { get; set; }

        /// <summary>
        /// Chosen Header size (used in InitWindow).
        /// </summary>
        public int ChosenHeaderSize { get; set; }

        /// <summary>
        /// Chosen Body size (used in InitWindow).
        /// </summary>
        public int ChosenBodySize { get; set; }

        /// <summary>
        /// Chosen Info size (used in InitWindow).
        /// </summary>
        public int ChosenInfoSize { get; set; }

        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        /// <summary>
        /// Insets 1 px on every side for the border. For example, X=200, Y=100 and a 400x28 title
        /// give (201, 101, 398, 26).
        /// </summary>
        public Rectangle RectTitle => new Rectangle(X + 1, Y + 1, (HasFocus ? _titleAreaTextureFocused : _titleAreaTextureNotFocused).Width - 2, 
            (HasFocus ? _titleAreaTextureFocused : _titleAreaTextureNotFocused).Height - 2);
        /// <summary>
        /// The header starts directly below the title strip, using the focused title's height.
        /// </summary>
        public Rectangle RectHeader => new Rectangle(X + 1, Y + _titleAreaTextureFocused.Height + 1, _headerAreaTexture.Width - 2,
            _headerAreaTexture.Height - 2);
        public Rectangle RectBody => new Rectangle(X + 1, Y + _titleAreaTextureFocused.Height + _headerAreaTexture.Height + 1, _bodyAreaTexture.Width - 2, _bodyAreaTexture.Height - 2);
        /// <summary>
        /// Anchored to the bottom edge through Height. It dereferences _infoAreaTexture, so it is
        /// only usable after InitWindow has received a positive infoSize.
        /// </summary>
        public Rectangle RectInfo => new Rectangle(X + 1, Y + Height - _infoAreaTexture.Height + 1, _infoAreaTexture.Width - 2, _infoAreaTexture.Height - 2);
        #endregion

        #region Constructor

        /// <summary>
        /// Sets only the defaults. Colours must be changed before InitWindow, because they are
        /// baked into the bitmaps it generates.
        /// </summary>
        public UWindow(IGame game, string title)
            : base(game)
        {
            // Default
            Icon = null;
            Title = title;
            ColorTitleFocused = Color.DarkRed;
            ColorTitleNotFocused = Color.DarkSlateGray;
            ColorHeader = Color.Black;
            ColorBody = Color.Black;
            ColorInfo = Color.Black;
            ColorBorder = Color.CornflowerBlue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes the form.
        /// </summary>
        public void InitWindow(int width, int headerSize, int bodySize, int infoSize)
        {
            // Stored so that subclasses can lay out their contents from the sizes actually
            // requested.
            ChosenWidth = width;
            ChosenHeaderSize = headerSize;
            ChosenBodySize = bodySize;
            ChosenInfoSize = infoSize;

            // A freshly initialised window is hidden and unfocused.
            HasFocus = false;

            // Prefabs
            _mapFont10B = USpriteFont.FontArial10B;

            // Window init.
            Visible = false;
            Width = width;

            // Disposing before rebuilding lets InitWindow be called again, for example after the
            // colours change.
            _titleAreaTextureFocused?.Dispose();
            _titleAreaTextureNotFocused?.Dispose();
            _headerAreaTexture?.Dispose();
            _bodyAreaTexture?.Dispose();
            _infoAreaTexture?.Dispose();
            _infoAreaTexture?.Dispose();

            // A border width of 1 is why every region rectangle is inset by 1 px.
            _titleAreaTextureFocused = UWidgitUtils.MakePanelWithBorder(Width, DefaultTitleSize, ColorTitleFocused, 1, ColorBorder);
            _titleAreaTextureNotFocused = UWidgitUtils.MakePanelWithBorder(Width, DefaultTitleSize, ColorTitleNotFocused, 1, ColorBorder);
            _headerAreaTexture = UWidgitUtils.MakePanelWithBorder(Width, headerSize, ColorHeader, 1, ColorBorder);
            _bodyAreaTexture = UWidgitUtils.MakePanelWithBorder(Width, bodySize, ColorBody, 1, ColorBorder);
            // An infoSize of zero or less leaves no info area. Height then skips it and
            // DrawInfoArea returns early.
            _infoAreaTexture = infoSize > 0 ? UWidgitUtils.MakePanelWithBorder(Width, infoSize, ColorInfo, 1, ColorBorder) : null;


            if (_xUpTexture == null)
                _xUpTexture = UResourceGrabber.GetResource("./LImages/Interface/XUp.png", false).ByteArrayToBitmap();

            if (_xDownTexture == null)
                _xDownTexture = UResourceGrabber.GetResource("./LImages/Interface/XDown.png", false).ByteArrayToBitmap();

            // Height is the sum of the region heights. For example, InitWindow(400, 36, 60, 0)
            // gives 28 + 36 + 60 = 124.
            Height = 0;
            if (_titleAreaTextureFocused != null) Height += _titleAreaTextureFocused.Height;
            if (_headerAreaTexture != null) Height += _headerAreaTexture.Height;
            if (_bodyAreaTexture != null) Height += _bodyAreaTexture.Height;
            if (_infoAreaTexture != null) Height += _infoAreaTexture.Height;

            // Centres the window in the viewport. For example, a 1280x720 viewport and a 400x124
            // window give X = 640 - 200 = 440 and Y = 360 - 62 = 298.
            X = (Game.Client.ViewportWidth >> 1) - (Width >> 1);
            Y = (Game.Client.ViewportHeight >> 1) - (Height >> 1);

            _draggingWindow = false;
        }

        #endregion

        #region Draw

        public override void Update()
        {
            base.Update();

            if (!Visible) return;
        }

        /// <summary>
        /// The region order matters: each region's y offset is the sum of the heights of the
        /// regions above it.
        /// </summary>
        public override void Draw(Graphics g)
        {
            if (!Visible) return;
            OnDrawBegin?.Invoke(this, g, Bounds);

            // Draw
            DrawTitleArea(g);
            DrawHeaderArea(g);
            DrawBodyArea(g);
            DrawInfoArea(g);
            
            OnDrawFinish?.Invoke(this, g, Bounds);
            base.Draw(g);
        }

        public void DrawTitleArea(Graphics g)
        {
            if (_titleAreaTextureFocused == null || _titleAreaTextureNotFocused == null) return;

            var x = X;
            var y = Y;
            // Focus only chooses the colour of the title strip. Both bitmaps have the same size.
            var tex = HasFocus ? _titleAreaTextureFocused : _titleAreaTextureNotFocused;
            g.DrawImage(tex, x, y);

            // The icon is centred vertically in the strip, pushed down by 1 px.
            if (Icon != null) g.DrawImage(Icon, x + 2, 1 + y + (tex.Height >> 1) - (Icon.Height >> 1));

            // These offsets position the title text and also shift the close button's position.
            x += 4;
            y += 6; 
            USpriteFont.DrawString(g, _mapFont10B, Title, x + (Icon?.Width ?? 0), y, Color.White);

            // X
            int xBtnX = x + (tex.Width - _xUpTexture.Width) - 10;
            int xBtnY = 2 + y + (tex.Height >> 1) - 11;
            var btnRect = new Rectangle(xBtnX, xBtnY, _xUpTexture.Width, _xUpTexture.Height);

            // Check whether the mouse is over the close button.
            var mouse = new UMouseState(UMouseState.CurrentMouseState, Wrapper);
            if (btnRect.Contains(mouse.X, mouse.Y))
            {
                if (mouse.LeftButton == MouseButtonState.Pressed)
                {
                    _xClickedDown = true;
                    g.DrawImage(_xDownTexture, xBtnX, xBtnY);
                }
                else
                {
                    // A release over the button after a press hides the window. Moving off the
                    // button while pressing clears the flag and cancels the close.
                    if (_xClickedDown)
                    {
                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                        Hide();
                    }
                    _xClickedDown = false;
                    g.DrawImage(_xUpTexture, xBtnX, xBtnY);
                }
            }
            else
            {
                _xClickedDown = false;
                g.DrawImage(_xUpTexture, xBtnX, xBtnY);
            }

            // Send callback for title to draw.
            OnDrawTitle?.Invoke(this, g, new Rectangle(X + 1, Y + 1, tex.Width - 2, tex.Height - 2));
        }

        public void DrawHeaderArea(Graphics g)
        {
            // Each region requires the textures of all regions above it, because its y offset adds
            // their heights.
            if (_titleAreaTextureFocused == null || _titleAreaTextureNotFocused == null) return;
            if (_headerAreaTexture == null) return;

            var x = X;
            var y = Y + _titleAreaTextureFocused.Height;

            g.DrawImage(_headerAreaTexture, x, y);

            // Send callback for headers to draw.
            OnDrawHeader?.Invoke(this, g, RectHeader);
        }

        public void DrawBodyArea(Graphics g)
        {
            if (_titleAreaTextureFocused == null || _titleAreaTextureNotFocused == null) return;
            if (_headerAreaTexture == null) return;
            if (_bodyAreaTexture == null) return;

            var x = X;
            var y = Y + _titleAreaTextureFocused.Height + _headerAreaTexture.Height;

            g.DrawImage(_bodyAreaTexture, x, y);

            // Send callback for body to draw.
            OnDrawBody?.Invoke(this, g, RectBody);
        }

        public void DrawInfoArea(Graphics g)
        {
            if (_titleAreaTextureFocused == null || _titleAreaTextureNotFocused == null) return;
            if (_headerAreaTexture == null) return;
            if (_bodyAreaTexture == null) return;
            if (_infoAreaTexture == null) return;

            var x = X;
            // Placed from the bottom edge, not by summing the heights above it.
            var y = Y + Height - _infoAreaTexture.Height;

            g.DrawImage(_infoAreaTexture, x, y);

            // Send callback for info to draw.
            OnDrawInfo?.Invoke(this, g, RectInfo);
        }

        #endregion

        #region Input

        public override void KeyUp(UKeyEventArgs keyArgs)
        {
            base.KeyUp(keyArgs);
            if (!Visible || !HasFocus) return;
        }

        public override void KeyDown(UKeyEventArgs keyArgs)
        {
            base.KeyDown(keyArgs);
            if (!Visible || !HasFocus) return;
        }

        /// <summary>
        /// Starting a drag needs focus and AllowMove. The hit area spans the title and header; a
        /// missing texture counts as zero size.
        /// </summary>
        public override void MousePress(UMouseState state)
        {
            base.MousePress(state);
            if (!Visible || !HasFocus) return;

            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed
                && AllowMove)
            {
                
                var rect = new Rectangle(
                    X, Y,
                    (_titleAreaTextureFocused?.Width ?? 0),
                    (_titleAreaTextureFocused?.Height ?? 0) + (_headerAreaTexture?.Height ?? 0));

                if (rect.Contains(state.X, state.Y))
                {
                    _draggingWindow = true;
                    return;
                }
            }
        }

        public override void MouseMove(UMouseState state)
        {
            base.MouseMove(state);
            if (!Visible || !HasFocus) return;

            // The drag ends on the first move event that arrives without the left button held.
            if (_draggingWindow && AllowMove)
            {
                if (state.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                {
                    _draggingWindow = false; return;
                }

                // While dragging, X and Y are shifted by the negated MousePositionDeltaInverted on
                // each move event.
                var md = UMouseState.MousePositionDeltaInverted;
                X -= md.X;
                Y -= md.Y;
            }
        }
        #endregion

        #region Show/Hide

        public override void Show()
        {
            // The sound plays only on a change from hidden to visible, because it is checked
            // before base.Show runs.
            if(!Visible)Game.Client.PlaySound(UGameSoundType.WindowOpen);

            base.Show();
        }

        public override void Hide()
        {
            // The same applies to closing. The close button reaches this path through Hide().
            if (Visible) Game.Client.PlaySound(UGameSoundType.WindowClose);

            base.Hide();
        }

        #endregion
    }
}

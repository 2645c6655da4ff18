/*
 * A two-state toggle widget that draws one of four bitmaps, chosen by its checked state and by
 * whether the mouse is over it, with optional label text to the right of the box. A left click
 * inside Bounds flips Checked, which raises OnCheckedChanged and plays a sound. CheckedSilent
 * holds the same state but raises no event. OnMove derives Width and Height from the unticked
 * bitmap and the measured text, so the hover and click tests only cover the label correctly after
 * OnMove has run with the current Text and TextFont.
 */
using System;
using System.Drawing;
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem.LWidgits
{
    /// <summary>
    /// A two posiiton switch. On or Off essentially.
    /// </summary>
    public sealed class UControlCheckBox : UWidgitBase
    {
        /// <summary>
        /// Loaded once in the constructor. Only _tex's size is used for layout, so all four states
        /// are drawn at X,Y with no size adjustment.
        /// </summary>
        private readonly Bitmap _tex;
        private readonly Bitmap _texHover;
        private readonly Bitmap _texTick;
        private readonly Bitmap _texTickHover;

        public string Text { get; set; }
        public USpriteFont TextFont { get; set; }
        public Color TextColor { get; set; }
        public Color TextHoverColor { get; set; }

        /// <summary>
        /// The getter and setter share the CheckedSilent storage.
        /// </summary>
        public bool Checked
        {
            get => CheckedSilent;
            set
            {
                // The event fires on every assignment, even when the value does not change.
                CheckedSilent = value;
                OnCheckedChanged?.Invoke(this, CheckedSilent);
            }
        }

        /// <summary>
        /// This property does not fire the OnCheck event. This can be helpful
        /// at times to set without messing up browsing controls with cyclical calling of events.
        /// </summary>
        public bool CheckedSilent { get; set; }

        /// <summary>
        /// Set to true in the constructor. The input handlers return early while it is false.
        /// </summary>
        public override bool HasFocus { get; set;  }
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        public event XCheckedEventHandler OnCheckedChanged;

        public UControlCheckBox(IGame game, IWidgit parent, int x, int y, string text)
            : base(game)
        {
            Parent = parent;
            HasFocus = true;
            Visible = true;

            _tex = UResourceGrabber.GetResource("./LImages/Interface/Widgits/CheckBox/CheckBox.png", false).ByteArrayToBitmap();
            _texHover = UResourceGrabber.GetResource("./LImages/Interface/Widgits/CheckBox/CheckBoxHover.png", false).ByteArrayToBitmap();
            _texTick = UResourceGrabber.GetResource("./LImages/Interface/Widgits/CheckBox/CheckBoxTicked.png", false).ByteArrayToBitmap();
            _texTickHover = UResourceGrabber.GetResource("./LImages/Interface/Widgits/CheckBox/CheckBoxTickedHover.png", false).ByteArrayToBitmap();

            Text = text;
            TextColor = Color.White;
            TextHoverColor = Color.Gold;
            TextFont = USpriteFont.FontArial10B;
            // This assignment goes through Checked, so it raises OnCheckedChanged.
            Checked = false;
            X = x;
            Y = y;
            // This must come after Text and TextFont are assigned, because OnMove measures them to
            // size the widget.
            OnMove();
        }

        public override void Update()
        {
            base.Update();

            if (!Visible) return;
        }

        public override void Draw(Graphics g)
        {
            if (!Visible) return;
            // Hover for drawing is polled from the current mouse state on every frame rather than
            // taken from mouse events.
            var mouse = new UMouseState(UMouseState.CurrentMouseState, WrapperActual);

            if (Checked)
            {
                // Bounds includes the label area, so hovering over the text also switches the box
                // to its hover bitmap.
                g.DrawImage(Bounds.Contains(mouse.X, mouse.Y) ? _texTickHover : _texTick, X, Y);
            }
            else
            {
                g.DrawImage(Bounds.Contains(mouse.X, mouse.Y) ? _texHover : _tex, X, Y);
            }

            if (!string.IsNullOrEmpty(Text))
            {
                var textSize = USpriteFont.MeasureString(TextFont, Text);
                var color = Bounds.Contains(mouse.X, mouse.Y) ? TextHoverColor : TextColor;
                // The text is centred vertically on the box with integer halving. For example, a
                // box 16 high and text 12 high put the text at Y + 8 - 6 = Y + 2.
                USpriteFont.DrawString(g, TextFont, Text, X + _tex.Width, Y + (_tex.Height >> 1) - (textSize.Height >> 1), color);
            }

            base.Draw(g);
        }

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

        public override void MousePress(UMouseState state)
        {
            base.MousePress(state);
            // The base handler runs first, even when this widget is hidden or unfocused.
            if (!Visible || !HasFocus) return;

            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Any left press inside Bounds toggles the box, label area included.
                if (Bounds.Contains(state.X, state.Y))
                {
                    // This goes through Checked so that listeners are notified.
                    Checked = !Checked;
                    Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                }
            }
        }

        public override void MouseMove(UMouseState state)
        {
            base.MouseMove(state);
            if (!Visible || !HasFocus) return;
        }

        public override void OnMove()
        {
            // For example, a 16x16 box and text measuring 80x13 give Width 96 and Height 16.
            var textSize = USpriteFont.MeasureString(TextFont, Text);
            Height = Math.Max(_tex.Height, textSize.Height);
            Width = _tex.Width + textSize.Width;
            // The base call comes after Width and Height are updated, so it sees the new size.
            base.OnMove();
        }

        public override void Show()
        {
            base.Show();
            if (!Visible || !HasFocus) return;
        }

        public override void Hide()
        {
            base.Hide();
            if (!Visible || !HasFocus) return;
        }

        /// <summary>
        /// The state argument is the new checked value.
        /// </summary>
        public delegate void XCheckedEventHandler(IWidgit sender, bool state);
    }
}

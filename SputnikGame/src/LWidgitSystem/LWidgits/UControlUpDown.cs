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
    /// This has the Up/down arrows to input an integer.
    /// </summary>
    public sealed class UControlUpDown : UWidgitBase
    {
        
        /// <summary>
        /// Texture.
        /// </summary>
        private readonly Bitmap _texUp;

        /// <summary>
        /// Texture showing up arrow is hovered.
        /// </summary>
        private readonly Bitmap _texUpHover;

        /// <summary>
        /// Texture.
        /// </summary>
        private readonly Bitmap _texDown;

        /// <summary>
        /// Texture showing down arrow is hovered.
        /// </summary>
        private readonly Bitmap _texDownHover;

        /// <summary>
        /// The text to display next to the up/down values.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Font for <see cref="Text"/>.
        /// </summary>
        public USpriteFont TextFont { get; set; }

        /// <summary>
        /// Font color for <see cref="Text"/>.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Font color for <see cref="Text"/> when hovering.
        /// </summary>
        public Color TextHoverColor { get; set; }

        /// <summary>
        /// A string representation of the <see cref="Value"/>.
        /// </summary>
        public string ValueText => Value.ToString();

        /// <summary>
        /// The current number we have selected.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Font for <see cref="ValueText"/>.
        /// </summary>
        public USpriteFont ValueFont { get; set; }

        /// <summary>
        /// Font color for <see cref="ValueText"/>.
        /// </summary>
        public Color ValueColor { get; set; }

        /// <summary>
        /// Lowest possible <see cref="Value"/>.
        /// </summary>
        public int ValueMin { get; set; }

        /// <summary>
        /// Highest possible <see cref="Value"/>.
        /// </summary>
        public int ValueMax { get; set; }

        /// <summary>
        /// By how much to change the <see cref="Value"/> when shift is held.
        /// </summary>
        public int ValueChangeWithShift { get; set; }

        /// <summary>
        /// By how much to change the <see cref="Value"/> when control is held.
        /// </summary>
        public int ValueChangeWithControl { get; set; }

        /// <summary>
        /// By how much to change the <see cref="Value"/> when alt is held.
        /// </summary>
        public int ValueChangeWithAlt { get; set; }

        /// <summary>
        /// If the control will take commands.
        /// </summary>
        public override bool HasFocus { get; set; }

        /// <summary>
        /// Self-explanatory.
        /// </summary>
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="game">Game system.</param>
        /// <param name="parent">Parent widget.</param>
        /// <param name="x">X Coordinate.</param>
        /// <param name="y">Y Coordinate.</param>
        /// <param name="initialNumber">The value for it to begin at.</param>
        /// <param name="min">
        /// Number to set as minimum.
        /// </param>
        /// <param name="max">
        /// Number to set as maximum.
        /// </param>
        /// <param name="text">
        /// Text to display next to the up/down values.
        /// </param>
        public UControlUpDown(IGame game, IWidgit parent, int x, int y, int initialNumber, int min = int.MinValue, int max = int.MaxValue, string text = "")
            : base(game)
        {
            // The arrows are stacked: the up arrow at Y, the down arrow directly below it.
            Parent = parent;
            HasFocus = true;
            Visible = true;

            _texUp = UResourceGrabber.GetResource("./LImages/Interface/Widgits/UpDown/Up.png", false).ByteArrayToBitmap();
            _texUpHover = UResourceGrabber.GetResource("./LImages/Interface/Widgits/UpDown/UpHover.png", false).ByteArrayToBitmap();
            _texDown = UResourceGrabber.GetResource("./LImages/Interface/Widgits/UpDown/Down.png", false).ByteArrayToBitmap();
            _texDownHover = UResourceGrabber.GetResource("./LImages/Interface/Widgits/UpDown/DownHover.png", false).ByteArrayToBitmap();

            ValueColor = Color.White;
            ValueFont = USpriteFont.FontArial10B;
            // The initial value is not clamped to min and max here.
            Value = initialNumber;

            Text = text;
            TextColor = Color.White;
            TextHoverColor = Color.White;
            TextFont = USpriteFont.FontArial10B;
            ValueMin = min;
            ValueMax = max;
            // A step of zero disables that modifier, and the click falls back to a step of one.
            ValueChangeWithShift = 0;
            ValueChangeWithControl = 0;
            ValueChangeWithAlt = 0;

            X = x;
            Y = y;

            // OnMove runs last because it measures ValueText and Text with the fonts set above.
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
            var mouse = new UMouseState(UMouseState.CurrentMouseState, WrapperActual);

            var upRect = new Rectangle(X, Y, _texUp.Width, _texUp.Height);
            var downRect = new Rectangle(X, Y + _texUp.Height, _texDown.Width, _texDown.Height);

            // An arrow shows its hover texture only when a click on it would change the value. At
            // the limit it stays plain.
            g.DrawImage(Value < ValueMax && upRect.Contains(mouse.X, mouse.Y) ? _texUpHover : _texUp, X, Y);
            g.DrawImage(Value > ValueMin && downRect.Contains(mouse.X, mouse.Y) ? _texDownHover : _texDown, X, Y + _texUp.Height);

            // Draw text near selected object.
            var valueSize = USpriteFont.MeasureString(ValueFont, ValueText);
            var valuelx = X + _texUpHover.Width;
            // The value is centred on the combined height of both arrows, which it sits beside.
            var valueley = Y + ((_texUp.Height + _texDown.Height) >> 1) - (valueSize.Height >> 1);
            USpriteFont.DrawString(g, ValueFont, ValueText, valuelx, valueley, ValueColor);

            if (!string.IsNullOrEmpty(Text))
            {
                var textSize = USpriteFont.MeasureString(TextFont, Text);
                var color = Bounds.Contains(mouse.X, mouse.Y) ? TextHoverColor : TextColor;
                // There is a 3 px gap between the value and the label. This matches the 3 added to
                // Width in OnMove.
                var tlx = X + _texUpHover.Width + valueSize.Width + 3;
                var tly = Y + ((_texUp.Height + _texDown.Height) >> 1) - (textSize.Height >> 1);
                USpriteFont.DrawString(g, TextFont, Text, tlx, tly, color);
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
            if (!Visible || !HasFocus) return;

            // These rectangles are recomputed with the same geometry as Draw, so the hit areas
            // match what is drawn.
            var upRect = new Rectangle(X, Y, _texUp.Width, _texUp.Height);
            var downRect = new Rectangle(X, Y + _texUp.Height, _texDown.Width, _texDown.Height);

            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (upRect.Contains(state.X, state.Y))
                {
                    // No sound plays and nothing changes once the value is at the maximum.
                    if (Value < ValueMax)
                    {
                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);

                        // Modifier priority is Shift, then Control, then Alt. Only the first one
                        // held with a positive step is used.
                        if (state.IsShiftPressed && ValueChangeWithShift > 0) Value += ValueChangeWithShift;
                        else if (state.IsControlPressed && ValueChangeWithControl > 0) Value += ValueChangeWithControl;
                        else if (state.IsAltPressed && ValueChangeWithAlt > 0) Value += ValueChangeWithAlt;
                        else ++Value;

                        // A large step may overshoot, so the value is pulled back. For example,
                        // with max 10, value 8 and a step of 5, the result is 10.
                        if (Value > ValueMax) Value = ValueMax;
                    }
                }
            }
            // The arrow rectangles do not overlap, so at most one of these two blocks acts on a
            // press.
            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (downRect.Contains(state.X, state.Y))
                {
                    if (Value > ValueMin)
                    {
                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);

                        if (state.IsShiftPressed && ValueChangeWithShift > 0) Value -= ValueChangeWithShift;
                        else if (state.IsControlPressed && ValueChangeWithControl > 0) Value -= ValueChangeWithControl;
                        else if (state.IsAltPressed && ValueChangeWithAlt > 0) Value -= ValueChangeWithAlt;
                        else --Value;

                        // This is the same clamp as above, at the lower bound. For example, with
                        // min 0, value 2 and a step of 5, the result is 0.
                        if (Value < ValueMin) Value = ValueMin;
                    }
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
            // Width is measured from the value text at the time of this call.
            var valueSize = USpriteFont.MeasureString(ValueFont, ValueText);
            Height = System.Math.Max(_texUp.Height + _texDown.Height, valueSize.Height);
            Width = _texUp.Width + valueSize.Width;
            if (!string.IsNullOrEmpty(Text)) Width += 3 + USpriteFont.MeasureString(TextFont, Text).Width;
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
    }
}

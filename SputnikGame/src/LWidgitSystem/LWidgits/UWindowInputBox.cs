/*
 * A prompt window built on UWindow with a fixed 400-wide layout: the header shows a question icon
 * and the prompt, and the body shows the typed text padded with underscores and a blinking cursor.
 * Characters are collected in KeyUp. Submit and Cancel, by button or by key, all go through the
 * callback, which gets the sender, whether input was submitted, and the value. The window hides
 * only when the callback returns true, so the callback can keep it open, for example to reject a
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem.LWidgits
{
    /// <inheritdoc />
    /// <summary>
    /// An input box window.
    /// </summary>
    public sealed class UWindowInputBox : UWindow
    {
        /// <summary>
        /// Returning false keeps the window open after a submit or cancel.
        /// </summary>
        private readonly Func<IWidgit, bool, string, bool> _callBack;

        private readonly Bitmap _mainIcon;

        /// <summary>
        /// Caps the input length and sets how many characters the underscore padding fills.
        /// </summary>
        private const int MaxSize = 43;
        private string _input;

        /// <summary>
        /// Counts down once per body draw. At zero it resets to 100, and the cursor shows while the
        /// value is between 1 and 69: about 69 of every 100 frames. The initial 0 resets on the
        /// first draw.
        /// </summary>
        private long _textLocator;

        public string Prompt { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Constructor. Requires a call back.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="title">Title of the form.</param>
        /// <param name="prompt">
        /// The prompt (first line in the form).
        /// </param>
        /// <param name="callBack">
        /// Call back. The sender, did they hit submit, and finally the value they submitted.
        /// </param>
        public UWindowInputBox(
            IGame game, 
            string title, 
            string prompt,
            Func<IWidgit, bool, string, bool> callBack) 
            : base(game, title)
        {
            Prompt = prompt;

            _input = "";

            _callBack = callBack;

            // A timer to tick paired with a cursor below.
            _textLocator = 0;



            // Main icon
            Icon = UResourceGrabber.GetResource("./LImages/Interface/Icon.png", false).ByteArrayToBitmap();
            _mainIcon = UResourceGrabber.GetResource("./LImages/Interface/MsgBox/Question.png", false).ByteArrayToBitmap();

            // These must be set before the InitWindow call below, which gives a 124-high window
            // with no info area.
            ColorHeader = Color.FromArgb(50, 50, 50);
            ColorBody = Color.FromArgb(50, 50, 50);

            // Construct form
            InitWindow(400, 36, 60, 0);

            // Construct buttons.
            var buttonY = Height - 25;
            // The right margin is 395 for the 400-wide window. buttonY is 124 - 25 = 99.
            var buttonRX = ChosenWidth - 5;

            // Cancel button
            var btnCancel = new UControlButton(Game, this, buttonRX - 100, buttonY - 2, "Cancel");
            // Created at a placeholder X and then right-aligned once its width is known. For
            // example, a 60-wide button lands at X 335.
            btnCancel.X = buttonRX - btnCancel.Width;
            btnCancel.OnClick += OnClickCancel;
            Controls.AddWidgit("BtnCancel", btnCancel);

            // Submit button
            var btnSubmit = new UControlButton(Game, this, buttonRX - 100, buttonY - 2, "Submit");
            // Placed directly left of Cancel. With both 60 wide, it lands at 395 - 120 = 275.
            btnSubmit.X = buttonRX - (btnSubmit.Width + btnCancel.Width);
            btnSubmit.OnClick += OnClickSubmit;
            Controls.AddWidgit("BtnSubmit", btnSubmit);

            OnDrawHeader += DrawHeader;
            OnDrawBody += DrawBody;

            DestroyWhenNotVisible = true;
            AlwaysOnTop = true;
            // Until focus is given, KeyUp ignores typing, Escape and Return.
            HasFocus = false;
            Visible = true;
        }

        private void DrawHeader(IWidgit sender, System.Drawing.Graphics g, Rectangle rect)
        {
            // Both the icon and the text are inset 1 px inside the header rectangle.
            int x = rect.X + 1;
            int y = rect.Y + 1;

            g.DrawImage(_mainIcon, x, y);

            var textSize = USpriteFont.MeasureString(USpriteFont.FontArial10B, Prompt);

            x += _mainIcon.Width + 3;
            // Integer division centres the prompt vertically in the header.
            y += rect.Height/2 - textSize.Height/2;

            USpriteFont.DrawString(g, USpriteFont.FontArial10B, Prompt, x, y, Color.White);
        }

        private void DrawBody(IWidgit sender, System.Drawing.Graphics g, Rectangle rect)
        {
            int x = rect.X + 5;
            int y = rect.Y + 1;


            var show = _input ?? "";
            // Padding to 43 characters shows the room left. At the 43-character limit no
            // underscores remain.
            show = show.PadRight(MaxSize, '_');

            USpriteFont.DrawString(g, USpriteFont.FontArial10B, show, x, y, Color.White);

            // Do cursor
            var inputSize = USpriteFont.MeasureString(USpriteFont.FontArial10B, _input);
            // The cursor is drawn after the measured width of the input, not the padded string.
            if(_textLocator <= 0)
            {
                _textLocator = 100;
               
            }
            else if (_textLocator < 70)
            {
                // Drawn twice, 1 px apart, to make the bar thicker.
                USpriteFont.DrawString(g, USpriteFont.FontArial10B, "|", x + inputSize.Width, y, Color.Red);
                USpriteFont.DrawString(g, USpriteFont.FontArial10B, "|", x + inputSize.Width + 1, y, Color.Red);
            }
            _textLocator--;
        }

       
        public override void KeyUp(UKeyEventArgs keyArgs)
        {
            base.KeyUp(keyArgs);
            if (!Visible || !HasFocus) return;

            // Escape
            if (keyArgs.KeyCode == Keys.Escape)
            {
                // Escape cancels with an empty value. If the callback returns false, the window
                // stays open.
                if (!_callBack(this, false, "")) return;
                Hide();
                return;
            }

            // Submit
            switch (keyArgs.KeyCode)
            {
                case Keys.Return:
                    // Return does nothing while the input is empty. The Submit button has no such
                    // check.
                    if (string.IsNullOrEmpty(_input)) return;
                    Submit(_input);
                    break;
                case Keys.Back:
                    // Backspace drops the last character and does nothing when the input is empty.
                    if (_input.Length > 0)
                        _input = _input.Substring(0, _input.Length - 1);
                    break;
                default:
                {
                    // Only printable ASCII from space to tilde is accepted.
                    if (keyArgs.Character < ' ' || keyArgs.Character > '~')
                        break;

                    if (keyArgs.IsControlPressed) break; // Don't add control characters!
                    // Further characters are ignored once the input reaches MaxSize.
                    if (_input.Length == MaxSize) break; // 43 is enough

                    _input += keyArgs.Character;
                    break;
                }
            }
        }

        private void OnClickCancel(IWidgit sender, UMouseState e)
        {
            // Same contract as Escape: not submitted, empty value.
            if (!_callBack(this, false, "")) return;

            Hide();
        }

        private void OnClickSubmit(IWidgit sender, UMouseState e)
        {
            Submit(_input);
        }

        /// <summary>
        /// The shared path for Return and the Submit button. The window closes only if the callback
        /// accepts the value.
        /// </summary>
        private void Submit(string finalInput)
        {
            if (!_callBack(this, true, finalInput)) return;

            Hide();
        }
    }
}

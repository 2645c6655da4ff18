using System.Drawing;
using System.Windows.Forms;
using SputnikWin.LApplication;
using MouseButtonState = System.Windows.Input.MouseButtonState;

namespace SputnikWin.LInput
{
    /// <summary>
    /// A snapshot of the mouse: position, the three buttons and the modifier keys held with them.
    /// Widgets read the button states as WPF's MouseButtonState; the value itself is kept as a
    /// WinForms MouseButtons mask so that no field of this class needs PresentationCore.
    /// </summary>
    public sealed class UMouseState
    {
        #region - - - - - Static - - - - -

        /// <summary>
        /// Before any mouse event arrives the state is off every widget (-1, -1) with nothing
        /// pressed, so hover tests at (0, 0) do not fire.
        /// </summary>
        private static UMouseState _currentMouseState = new UMouseState(-1, -1, MouseButtons.None, Keys.None);
        private static Point       _mousePositionDeltaInverted = Point.Empty;

        static UMouseState()
        {
            // The button properties return MouseButtonState, so the stand-in for PresentationCore
            // must be in place before any caller of them is compiled.
            UWpfFallback.Register();
        }

        /// <summary>
        /// The state of the last mouse event, set by the controls hosting widgets. Setting it also
        /// records how far the pointer moved since the previous state.
        /// </summary>
        public static UMouseState CurrentMouseState
        {
            get => _currentMouseState;
            set
            {
                UMouseState previous = _currentMouseState;
                UMouseState next     = value ?? new UMouseState(-1, -1, MouseButtons.None, Keys.None);

                // Old minus new: a pointer moving 5 px right gives X = -5, so a dragged window
                // subtracts it to follow the pointer.
                _mousePositionDeltaInverted = new Point(previous.X - next.X, previous.Y - next.Y);
                _currentMouseState          = next;
            }
        }

        /// <summary>
        /// The movement between the last two values of CurrentMouseState, negated.
        /// </summary>
        public static Point MousePositionDeltaInverted => _mousePositionDeltaInverted;

        #endregion

        #region - - - - - Data - - - - -

        private readonly MouseButtons _buttons;
        private readonly Keys         _modifiers;

        public int X { get; }
        public int Y { get; }

        public MouseButtonState LeftButton   => ButtonState(MouseButtons.Left);
        public MouseButtonState MiddleButton => ButtonState(MouseButtons.Middle);
        public MouseButtonState RightButton  => ButtonState(MouseButtons.Right);

        public bool IsControlPressed => (_modifiers & Keys.Control) == Keys.Control;
        public bool IsShiftPressed   => (_modifiers & Keys.Shift) == Keys.Shift;
        public bool IsAltPressed     => (_modifiers & Keys.Alt) == Keys.Alt;

        #endregion

        #region - - - - - Constructors - - - - -

        private UMouseState(int x, int y, MouseButtons buttons, Keys modifiers)
        {
            X          = x;
            Y          = y;
            _buttons   = buttons;
            _modifiers = modifiers;
        }

        /// <summary>
        /// The state as a WinForms mouse event reports it: the position in the coordinates of the
        /// control that raised it, its buttons, and the modifier keys held at that moment.
        /// </summary>
        public UMouseState(MouseEventArgs e)
            : this(e.X, e.Y, e.Button, Control.ModifierKeys)
        {
        }

        /// <summary>
        /// The state as seen from a control. A live control (created and not disposed) reads the
        /// pointer now, in its client coordinates, with the buttons and modifiers held now; this is
        /// what drawing code needs between events. Without one, the given state is copied as it is.
        /// </summary>
        public UMouseState(UMouseState state, Control relativeTo)
        {
            if (relativeTo is { IsDisposed: false, IsHandleCreated: true })
            {
                Point client = relativeTo.PointToClient(Control.MousePosition);

                X          = client.X;
                Y          = client.Y;
                _buttons   = Control.MouseButtons;
                _modifiers = Control.ModifierKeys;
                return;
            }

            state ??= _currentMouseState;

            X          = state.X;
            Y          = state.Y;
            _buttons   = state._buttons;
            _modifiers = state._modifiers;
        }

        #endregion

        #region - - - - - Methods - - - - -

        private MouseButtonState ButtonState(MouseButtons button)
        { return (_buttons & button) == button ? MouseButtonState.Pressed : MouseButtonState.Released; }

        #endregion
    }
}

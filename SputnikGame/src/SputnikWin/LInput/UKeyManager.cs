using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SputnikWin.LInput
{
    /// <summary>
    /// Application-wide keyboard events. Every key message that the WinForms message loop of a
    /// thread takes from its queue is seen here before it reaches the focused control, so all open
    /// widget hosts hear every key and each decides whether it is meant for it.
    /// </summary>
    public static class UKeyManager
    {
        #region - - - - - Constants - - - - -

        private const int WmKeyDown    = 0x0100;
        private const int WmKeyUp      = 0x0101;
        private const int WmChar       = 0x0102;
        private const int WmSysKeyDown = 0x0104;
        private const int WmSysKeyUp   = 0x0105;
        private const int WmSysChar    = 0x0106;

        #endregion

        #region - - - - - Data - - - - -

        public static event EventHandler<UKeyEventArgs> KeyDown;
        public static event EventHandler<UKeyEventArgs> KeyUp;

        /// <summary>
        /// Message filters belong to the thread whose loop runs them, so each UI thread installs
        /// its own once.
        /// </summary>
        [ThreadStatic]
        private static bool _filterInstalled;

        private static volatile bool _initialized;

        private static readonly object           _lock     = new object();
        private static readonly HashSet<Keys>    _pressed  = new HashSet<Keys>();
        private static readonly Dictionary<Keys, char> _typed = new Dictionary<Keys, char>();
        private static Keys                      _lastDown = Keys.None;

        private static readonly bool _isMono = Type.GetType("Mono.Runtime") != null;

        #endregion

        #region - - - - - Methods - - - - -

        /// <summary>
        /// Starts listening on the calling thread's message loop. Safe to call any number of times.
        /// </summary>
        public static void Initialize()
        {
            if (!_filterInstalled)
            {
                Application.AddMessageFilter(new UKeyMessageFilter());
                _filterInstalled = true;
            }

            _initialized = true;
        }

        /// <summary>
        /// Whether the key is held. While KeyUp handlers run the released key still counts as held,
        /// and while KeyDown handlers run the pressed key does not yet: handlers see the keyboard
        /// as it was before their event.
        /// </summary>
        public static bool IsKeyDown(Keys key)
        {
            lock (_lock)
            { return _pressed.Contains(key & Keys.KeyCode); }
        }

        /// <summary>
        /// Shift, Control and Alt as held now. Off Windows this needs a display, which exists once
        /// a form has started the manager; before that nothing counts as held.
        /// </summary>
        internal static Keys CurrentModifiers()
        {
            if (_initialized || !_isMono)
            { return Control.ModifierKeys; }

            return Keys.None;
        }

        private static void OnKeyMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WmKeyDown:
                case WmSysKeyDown:
                {
                    Keys key       = (Keys)((long)m.WParam & 0xFFFF);
                    Keys modifiers = Control.ModifierKeys;
                    char character = MapCharacter(key, modifiers);

                    lock (_lock)
                    {
                        _typed[key] = character;
                        _lastDown   = key;
                    }

                    KeyDown?.Invoke(null, new UKeyEventArgs(key, character, modifiers));

                    lock (_lock)
                    { _pressed.Add(key); }

                    break;
                }

                case WmChar:
                case WmSysChar:
                {
                    // The message loop turns a key press into a character message right after it;
                    // that character is what the key really typed on this keyboard layout, so it
                    // replaces the guess for the key's release.
                    lock (_lock)
                    {
                        if (_lastDown != Keys.None)
                        { _typed[_lastDown] = (char)((long)m.WParam & 0xFFFF); }
                    }

                    break;
                }

                case WmKeyUp:
                case WmSysKeyUp:
                {
                    Keys key = (Keys)((long)m.WParam & 0xFFFF);
                    char character;

                    lock (_lock)
                    {
                        if (!_typed.TryGetValue(key, out character))
                        { character = '\0'; }
                    }

                    KeyUp?.Invoke(null, new UKeyEventArgs(key, character, Control.ModifierKeys));

                    lock (_lock)
                    {
                        _pressed.Remove(key);
                        _typed.Remove(key);

                        if (_lastDown == key)
                        { _lastDown = Keys.None; }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The character a key types on a US layout, used until the message loop reports the real
        /// one: letters follow Shift and Caps Lock, digits and punctuation follow Shift.
        /// </summary>
        private static char MapCharacter(Keys key, Keys modifiers)
        {
            bool shift = (modifiers & Keys.Shift) == Keys.Shift;

            if (key >= Keys.A && key <= Keys.Z)
            {
                bool upper = shift ^ Control.IsKeyLocked(Keys.CapsLock);
                char c     = (char)('a' + (key - Keys.A));
                return upper ? char.ToUpperInvariant(c) : c;
            }

            if (key >= Keys.D0 && key <= Keys.D9)
            { return shift ? ")!@#$%^&*("[key - Keys.D0] : (char)('0' + (key - Keys.D0)); }

            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            { return (char)('0' + (key - Keys.NumPad0)); }

            switch (key)
            {
                case Keys.Space:         return ' ';
                case Keys.Return:        return '\r';
                case Keys.Tab:           return '\t';
                case Keys.Back:          return '\b';
                case Keys.Escape:        return (char)27;
                case Keys.Multiply:      return '*';
                case Keys.Add:           return '+';
                case Keys.Subtract:      return '-';
                case Keys.Decimal:       return '.';
                case Keys.Divide:        return '/';
                case Keys.OemSemicolon:  return shift ? ':' : ';';
                case Keys.Oemplus:       return shift ? '+' : '=';
                case Keys.Oemcomma:      return shift ? '<' : ',';
                case Keys.OemMinus:      return shift ? '_' : '-';
                case Keys.OemPeriod:     return shift ? '>' : '.';
                case Keys.OemQuestion:   return shift ? '?' : '/';
                case Keys.Oemtilde:      return shift ? '~' : '`';
                case Keys.OemOpenBrackets:  return shift ? '{' : '[';
                case Keys.OemPipe:       return shift ? '|' : '\\';
                case Keys.OemCloseBrackets: return shift ? '}' : ']';
                case Keys.OemQuotes:     return shift ? '"' : '\'';
            }

            return '\0';
        }

        #endregion

        /// <summary>
        /// Watches the key messages of one thread's loop and always lets them through.
        /// </summary>
        private sealed class UKeyMessageFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg >= WmKeyDown && m.Msg <= WmSysChar)
                { OnKeyMessage(ref m); }

                return false;
            }
        }
    }
}

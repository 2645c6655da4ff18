using System;
using System.Windows.Forms;

namespace SputnikWin.LInput
{
    /// <summary>
    /// One key going down or up: the key, the character it types (if any) and the modifier keys
    /// held with it.
    /// </summary>
    public sealed class UKeyEventArgs : EventArgs
    {
        private readonly Keys _modifiers;

        /// <summary>
        /// The key without modifier bits, e.g. Keys.A for both 'a' and 'A'.
        /// </summary>
        public Keys KeyCode { get; }

        /// <summary>
        /// The character the key types with the modifiers held, or '\0' for keys that type none
        /// (arrows, function keys ...).
        /// </summary>
        public char Character { get; }

        public bool IsControlPressed => (_modifiers & Keys.Control) == Keys.Control;

        /// <param name="keyCode">The key; any modifier bits in it are dropped.</param>
        /// <param name="character">The character typed, '\0' for none.</param>
        /// <param name="modifiers">Keys.Shift, Keys.Control and Keys.Alt as held.</param>
        public UKeyEventArgs(Keys keyCode, char character, Keys modifiers)
        {
            KeyCode    = keyCode & Keys.KeyCode;
            Character  = character;
            _modifiers = modifiers & Keys.Modifiers;
        }
    }
}

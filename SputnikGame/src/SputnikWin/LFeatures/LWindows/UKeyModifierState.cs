using System.Windows.Forms;
using SputnikWin.LInput;

namespace SputnikWin.LFeatures.LWindows
{
    /// <summary>
    /// Which modifier keys are held at the moment it is taken.
    /// </summary>
    public sealed class UKeyModifierState
    {
        private readonly Keys _modifiers;

        public bool ShiftDown => (_modifiers & Keys.Shift) == Keys.Shift;

        private UKeyModifierState(Keys modifiers)
        { _modifiers = modifiers; }

        /// <summary>
        /// Takes the state now. Without a display (a server, or before any form has opened off
        /// Windows) no modifier counts as held.
        /// </summary>
        public static UKeyModifierState New()
        { return new UKeyModifierState(UKeyManager.CurrentModifiers()); }
    }
}

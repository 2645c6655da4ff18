/*
 * Kinds of internal macro: function, custom, value, or Unknown.
 */
namespace Sputnik.UParser.LSpk.LMacros {
	public enum USpkInternalMacroType : byte {
		Unknown,
		Function,
		Custom,
		Sv
	}
}

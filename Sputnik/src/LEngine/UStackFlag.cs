namespace Sputnik.LEngine {
	/// <summary>
	/// Control-flow signal kept as a byte: whether execution should redo, continue, break or
	/// return.
	/// </summary>
	public enum UStackFlag : byte {
		None,
		Redo,
		Continue,
		Break,
		Return,
		// An exception is unwinding the statements.
		Except,
		// Execution restarts from the beginning of the whole statement list.
		RedoAll
	}
}

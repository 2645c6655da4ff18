namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// Action kinds of an LALR parse table entry.
	/// </summary>
	public enum LalrActionType {
		None,
		Shift,
		Reduce,
		Goto,
		Accept,
		Error
	}
}

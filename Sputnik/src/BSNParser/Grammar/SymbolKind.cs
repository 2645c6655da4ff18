namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// Kinds of grammar symbols. The values are the kind codes stored in the compiled grammar
	/// tables, so they must not be renumbered.
	/// </summary>
	public enum SymbolKind {
		Nonterminal = 0,
		Terminal = 1,
		Noise = 2,
		End = 3,
		CommentStart = 4,
		CommentEnd = 5,
		CommentLine = 6,
		Error = 7
	}
}

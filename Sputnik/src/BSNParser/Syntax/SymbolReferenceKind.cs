namespace Sputnik.BSNParser.Syntax {
	/// <summary>
	/// How a rule declaration or an attribute wrote a symbol.
	/// </summary>
	public enum SymbolReferenceKind {
		Nonterminal,
		Terminal,
		Special
	}
}

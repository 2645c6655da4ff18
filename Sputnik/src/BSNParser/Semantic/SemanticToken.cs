using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Parser;
using System;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Base of the objects a semantic parse builds. The processor sets Symbol and Position right
	/// after the constructor runs, so constructors cannot read them yet. A terminal carries its
	/// own position; a nonterminal the position of its first child (for an empty rule, the
	/// position of the token that followed).
	/// </summary>
	public abstract class SemanticToken : IToken {
		private Symbol symbol;
		private LineInfo position;

		public Symbol Symbol => symbol;

		public LineInfo Position => position;

		public Boolean NameIs(String name) {
			return TokenNames.Matches(symbol, name);
		}

		internal void InitializeToken(Symbol tokenSymbol, LineInfo tokenPosition) {
			symbol = tokenSymbol;
			position = tokenPosition;
		}
	}
}

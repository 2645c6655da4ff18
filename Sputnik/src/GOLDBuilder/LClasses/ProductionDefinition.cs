using System;
using System.Collections.Generic;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// One alternative of a rule: &lt;Head&gt; ::= symbols, where each symbol is a Nonterminal,
	/// Literal or Identifier token. An empty list is an empty production.
	/// </summary>
	public sealed class ProductionDefinition {
		public ProductionDefinition(String head, IEnumerable<GrammarToken> symbols, Int32 line) {
			Head = head;
			Symbols = new List<GrammarToken>(symbols);
			Line = line;
		}

		public String Head { get; }

		public List<GrammarToken> Symbols { get; }

		public Int32 Line { get; }
	}
}

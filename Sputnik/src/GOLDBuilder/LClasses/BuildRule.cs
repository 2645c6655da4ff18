using System;
using System.Collections.Generic;
using System.Text;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A production of the grammar being built.
	/// </summary>
	public sealed class BuildRule {
		public BuildRule(Int32 index, BuildSymbol head, IEnumerable<BuildSymbol> symbols, Int32 line) {
			Index = index;
			Head = head;
			Symbols = new List<BuildSymbol>(symbols);
			Line = line;
		}

		public Int32 Index { get; }

		public BuildSymbol Head { get; }

		public List<BuildSymbol> Symbols { get; }

		public Int32 Line { get; }

		public override String ToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append(Head).Append(" ::=");
			foreach (BuildSymbol symbol in Symbols) {
				sb.Append(' ').Append(symbol.Kind == Sputnik.BSNParser.Grammar.SymbolKind.Terminal ? Sputnik.BSNParser.Utils.GrammarNames.QuoteTerminal(symbol.Name) : symbol.ToString());
			}
			return sb.ToString();
		}
	}
}

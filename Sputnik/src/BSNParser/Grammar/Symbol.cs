using Sputnik.BSNParser.Utils;
using System;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A terminal or nonterminal of a compiled grammar. Symbols are owned by one grammar and
	/// compared by reference.
	/// </summary>
	public sealed class Symbol {
		private readonly Int32 index;
		private readonly String name;
		private readonly SymbolKind kind;

		internal Symbol(Int32 index, String name, SymbolKind kind) {
			this.index = index;
			this.name = name ?? String.Empty;
			this.kind = kind;
		}

		/// <summary>
		/// Position in the grammar's symbol table; LALR actions are keyed by it.
		/// </summary>
		public Int32 Index => index;

		/// <summary>
		/// The plain name as written in the grammar, without brackets or quotes.
		/// </summary>
		public String Name => name;

		public SymbolKind Kind => kind;

		/// <summary>
		/// The name turned into a valid XML element name, for exporting trees as XML.
		/// </summary>
		public String XmlName => GrammarNames.ToXmlName(name);

		/// <summary>
		/// The name written the way rule declarations quote it: 'x' for terminals that are not
		/// plain words, &lt;Name&gt; for nonterminals and (Name) for the special symbols.
		/// </summary>
		public String ToRuleText() {
			switch (kind) {
				case SymbolKind.Nonterminal:
					return "<" + name + ">";
				case SymbolKind.Terminal:
					return GrammarNames.QuoteTerminal(name);
				default:
					return "(" + name + ")";
			}
		}

		/// <summary>
		/// Nonterminals print as &lt;Name&gt;, the special symbols (EOF, Error, Whitespace and
		/// the comment delimiters) as (Name), and ordinary terminals as their bare name, which is
		/// also the name a [Terminal] attribute gives.
		/// </summary>
		public override String ToString() {
			switch (kind) {
				case SymbolKind.Nonterminal:
					return "<" + name + ">";
				case SymbolKind.Terminal:
					return name;
				default:
					return "(" + name + ")";
			}
		}
	}
}

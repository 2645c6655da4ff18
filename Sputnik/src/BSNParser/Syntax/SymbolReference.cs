using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Utils;
using System;

namespace Sputnik.BSNParser.Syntax {
	/// <summary>
	/// One symbol as a rule declaration writes it: a &lt;Nonterminal&gt;, a terminal (bare or
	/// quoted) or a (Special) symbol, optionally prefixed with '~' to keep it out of the
	/// constructor arguments.
	/// </summary>
	public sealed class SymbolReference {
		public SymbolReference(String name, SymbolReferenceKind kind, Boolean hidden) {
			Name = name ?? String.Empty;
			Kind = kind;
			Hidden = hidden;
		}

		public String Name { get; }

		public SymbolReferenceKind Kind { get; }

		/// <summary>
		/// True when the symbol was written with a leading '~'.
		/// </summary>
		public Boolean Hidden { get; }

		/// <summary>
		/// Finds the symbol in grammar: the exact name first, then the name without regard to
		/// case. Returns null when the grammar has no such symbol.
		/// </summary>
		public Symbol Resolve(CompiledGrammar grammar) {
			foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase }) {
				foreach (Symbol symbol in grammar.Symbols) {
					if (Matches(symbol) && String.Equals(symbol.Name, Name, comparison)) {
						return symbol;
					}
				}
			}
			return null;
		}

		private Boolean Matches(Symbol symbol) {
			switch (Kind) {
				case SymbolReferenceKind.Nonterminal:
					return symbol.Kind == SymbolKind.Nonterminal;
				case SymbolReferenceKind.Terminal:
					return symbol.Kind == SymbolKind.Terminal;
				default:
					return symbol.Kind != SymbolKind.Nonterminal && symbol.Kind != SymbolKind.Terminal;
			}
		}

		public override String ToString() {
			String text;
			switch (Kind) {
				case SymbolReferenceKind.Nonterminal:
					text = "<" + Name + ">";
					break;
				case SymbolReferenceKind.Terminal:
					text = GrammarNames.QuoteTerminal(Name);
					break;
				default:
					text = "(" + Name + ")";
					break;
			}
			return Hidden ? "~" + text : text;
		}
	}
}

using Sputnik.BSNParser.Grammar;
using System;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A symbol of the grammar being built. Terminals carry the expression that defines them;
	/// IsLiteral is set when that expression is literal text only (see RegexNode.IsLiteral).
	/// </summary>
	public sealed class BuildSymbol {
		public BuildSymbol(String name, SymbolKind kind, Int32 line) {
			Name = name;
			Kind = kind;
			Line = line;
		}

		public String Name { get; }

		public SymbolKind Kind { get; set; }

		/// <summary>
		/// Position in the symbol table, set when the table is ordered.
		/// </summary>
		public Int32 Index { get; set; }

		public RegexNode Expression { get; set; }

		public Boolean IsLiteral { get; set; }

		/// <summary>
		/// True when the terminal was written in a rule but never defined, so it stands for its
		/// own name as text.
		/// </summary>
		public Boolean Implicit { get; set; }

		/// <summary>
		/// Line of the grammar text that defined or first used the symbol.
		/// </summary>
		public Int32 Line { get; }

		public Boolean IsTerminal => Kind != SymbolKind.Nonterminal;

		public override String ToString() {
			switch (Kind) {
				case SymbolKind.Nonterminal:
					return "<" + Name + ">";
				case SymbolKind.Terminal:
					return Name;
				default:
					return "(" + Name + ")";
			}
		}
	}
}

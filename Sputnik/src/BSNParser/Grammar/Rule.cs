using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A production of the grammar: Head ::= Symbols.
	/// </summary>
	public sealed class Rule {
		private readonly Int32 index;
		private readonly Symbol head;
		private readonly Symbol[] symbols;

		internal Rule(Int32 index, Symbol head, Symbol[] symbols) {
			this.index = index;
			this.head = head;
			this.symbols = symbols;
		}

		public Int32 Index => index;

		public Symbol RuleSymbol => head;

		public ReadOnlyCollection<Symbol> Symbols => Array.AsReadOnly(symbols);

		public Int32 SymbolCount => symbols.Length;

		public Symbol this[Int32 i] => symbols[i];

		/// <summary>
		/// The declaration in the form [Rule] attributes use: "&lt;A&gt; ::= &lt;B&gt; '+' &lt;C&gt;".
		/// </summary>
		public String Definition {
			get {
				StringBuilder sb = new StringBuilder();
				sb.Append(head.ToRuleText());
				sb.Append(" ::=");
				foreach (Symbol symbol in symbols) {
					sb.Append(' ');
					sb.Append(symbol.ToRuleText());
				}
				return sb.ToString();
			}
		}

		public override String ToString() {
			return Definition;
		}
	}
}

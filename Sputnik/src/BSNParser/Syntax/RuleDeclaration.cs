using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Sputnik.BSNParser.Syntax {
	/// <summary>
	/// A parsed rule declaration "&lt;Head&gt; ::= symbols".
	/// </summary>
	public sealed class RuleDeclaration {
		private readonly SymbolReference head;
		private readonly List<SymbolReference> symbols;

		public RuleDeclaration(SymbolReference head, IEnumerable<SymbolReference> symbols) {
			this.head = head;
			this.symbols = new List<SymbolReference>(symbols);
		}

		public SymbolReference Head => head;

		public ReadOnlyCollection<SymbolReference> Symbols => symbols.AsReadOnly();

		/// <summary>
		/// Positions of the symbols not marked with '~', in order: the symbols whose tokens are
		/// passed to the constructor.
		/// </summary>
		public Int32[] GetArgumentPositions() {
			List<Int32> positions = new List<Int32>();
			for (Int32 i = 0; i < symbols.Count; i++) {
				if (!symbols[i].Hidden) {
					positions.Add(i);
				}
			}
			return positions.ToArray();
		}

		public override String ToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append(head).Append(" ::=");
			foreach (SymbolReference symbol in symbols) {
				sb.Append(' ').Append(symbol);
			}
			return sb.ToString();
		}
	}
}

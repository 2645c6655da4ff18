using System;
using System.Collections.Generic;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A state of the LALR parse table with its actions keyed by symbol.
	/// </summary>
	public sealed class LalrState {
		private readonly Int32 index;
		private readonly Dictionary<Int32, LalrAction> bySymbol = new Dictionary<Int32, LalrAction>();

		internal LalrState(Int32 index) {
			this.index = index;
		}

		internal void AddAction(LalrAction action) {
			// A repeated symbol keeps its first action, as the table lists them in order.
			if (!bySymbol.ContainsKey(action.Symbol.Index)) {
				bySymbol.Add(action.Symbol.Index, action);
			}
		}

		/// <summary>
		/// The action for symbol, or null when the symbol is not expected here.
		/// </summary>
		public LalrAction GetAction(Symbol symbol) {
			LalrAction action;
			return bySymbol.TryGetValue(symbol.Index, out action) ? action : null;
		}

		/// <summary>
		/// The symbols that may come next here: those of every action but the gotos.
		/// </summary>
		public IEnumerable<Symbol> ExpectedSymbols {
			get {
				foreach (LalrAction action in bySymbol.Values) {
					if (action.Action != LalrActionType.Goto) {
						yield return action.Symbol;
					}
				}
			}
		}

		public override String ToString() {
			return "LALR " + index;
		}
	}
}

using System;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// One entry of an LALR state: what to do when Symbol is next. Target is a state index for
	/// Shift and Goto and a rule index for Reduce.
	/// </summary>
	public sealed class LalrAction {
		internal LalrAction(Symbol symbol, LalrActionType action, Int32 target) {
			Symbol = symbol;
			Action = action;
			Target = target;
		}

		public Symbol Symbol { get; }

		public LalrActionType Action { get; }

		public Int32 Target { get; }

		public override String ToString() {
			return Symbol + " " + Action + " " + Target;
		}
	}
}

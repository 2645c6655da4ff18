using Sputnik.BSNParser.Grammar;
using System;

namespace Sputnik.BSNParser.Parser {
	/// <summary>
	/// A terminal as the tokenizer reads it: its symbol and where its text stands.
	/// </summary>
	public sealed class TextToken : IToken {
		private readonly Symbol symbol;
		private readonly LineInfo position;

		public TextToken(Symbol symbol, LineInfo position) {
			if (symbol == null) {
				throw new ArgumentNullException(nameof(symbol));
			}
			this.symbol = symbol;
			this.position = position;
		}

		public Symbol Symbol => symbol;

		public LineInfo Position => position;

		public String Text => position.Text;

		public Boolean NameIs(String name) {
			return TokenNames.Matches(symbol, name);
		}

		public override String ToString() {
			return symbol + " '" + Text + "' " + position;
		}
	}
}

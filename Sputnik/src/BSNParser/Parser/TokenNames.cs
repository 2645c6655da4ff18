using Sputnik.BSNParser.Grammar;
using System;

namespace Sputnik.BSNParser.Parser {
	/// <summary>
	/// The name test behind IToken.NameIs, shared by the token classes.
	/// </summary>
	public static class TokenNames {
		/// <summary>
		/// True when name is the symbol's plain name or its written form ("&lt;A&gt;", "(EOF)").
		/// </summary>
		public static Boolean Matches(Symbol symbol, String name) {
			if (symbol == null || name == null) {
				return false;
			}
			return String.Equals(symbol.Name, name, StringComparison.Ordinal) || String.Equals(symbol.ToString(), name, StringComparison.Ordinal);
		}
	}
}

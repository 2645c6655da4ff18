namespace GOLDBuilder.LEnums {
	/// <summary>
	/// Tokens of GOLD's grammar meta-language.
	/// </summary>
	public enum GrammarTokenKind {
		/// <summary>"Name": a parameter name.</summary>
		ParameterName,
		/// <summary>&lt;Name&gt;: a nonterminal.</summary>
		Nonterminal,
		/// <summary>{Name}: a character set name.</summary>
		SetName,
		/// <summary>[chars]: a character set literal.</summary>
		SetLiteral,
		/// <summary>'text': a quoted terminal or literal text.</summary>
		Literal,
		/// <summary>A bare word: a terminal name or literal text.</summary>
		Identifier,
		Equals,
		Defines,
		Pipe,
		Plus,
		Minus,
		Star,
		Question,
		OpenParen,
		CloseParen,
		Newline,
		End
	}
}

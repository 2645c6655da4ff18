namespace GOLDBuilder.LEnums {
	/// <summary>
	/// Node kinds of a terminal's regular expression.
	/// </summary>
	public enum RegexNodeKind {
		/// <summary>One character out of a set: {Name} or [chars].</summary>
		Set,
		/// <summary>A fixed text: 'quoted' or a bare word.</summary>
		Text,
		Sequence,
		Alternation,
		/// <summary>x* : zero or more.</summary>
		Star,
		/// <summary>x+ : one or more.</summary>
		Plus,
		/// <summary>x? : zero or one.</summary>
		Optional
	}
}

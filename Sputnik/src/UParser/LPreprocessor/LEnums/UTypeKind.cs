namespace Sputnik.UParser.LPreprocessor.LEnums {
	/// <summary>
	/// Kinds of C type a UType describes. The preprocessor gives its numbers Long (signed or
	/// unsigned) and its string literals Array of Char.
	/// </summary>
	public enum UTypeKind {
		Void,
		Char,
		Long,
		Array // ArrayLen elements of Base
	}
}

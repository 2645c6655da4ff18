namespace Sputnik.UParser.LPreprocessor.LEnums {
	/// <summary>
	/// Kinds of C type a UType describes. The preprocessor gives its numbers Long (signed or
	/// unsigned) and its string literals Array of Char.
	/// </summary>
	public enum UTypeKind {
		Void,
		Bool,
		Char,
		Short,
		Int,
		Long,
		Float,
		Double,
		LDouble,
		Enum,
		Ptr, // pointer to Base
		Func, // function returning ReturnTy
		Array, // ArrayLen elements of Base
		Vla, // variable-length array
		Struct,
		Union
	}
}

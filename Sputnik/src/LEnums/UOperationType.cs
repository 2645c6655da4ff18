namespace Sputnik.LEnums {
	/// <summary>
	/// Assignment and compound-operator kinds that are passed to operator and overload handlers.
	/// </summary>
	public enum UOperationType {
		None,
		Eq,
		PlusEq,
		MinusEq,
		DivideEq,
		MultiplyEq,
		ModulusEq,
		ExponentsEq,
		BitwiseAndEq,
		BitwiseOrEq,
		BitwiseXorEq,
		BitwiseShiftLeftEq,
		BitwiseShiftRightEq,
		BitwiseShiftLeftUnsignedEq,
		BitwiseShiftRightUnsignedEq,
		NullCoalescingEq,
		NullForgivingEq,
		AppendEq,
		AppendBackEq,
		OrEq,
		AndEq,
		Insert,
		ArrayPush,
		ArrayUnshift,
		PrintArrayList,
		PrintArrayHash,
		// Names used by the [<=>] and [<>] array printers; they share the values of the print kinds
		// above (keys are the hash side, values the list side).
		ArrayPrintKeys = PrintArrayHash,
		ArrayPrintValues = PrintArrayList,
		// The parser gives "<<" and "<<=" one kind, so the plain names share the Eq values.
		BitwiseShiftLeft = BitwiseShiftLeftEq,
		BitwiseShiftLeftUnsigned = BitwiseShiftLeftUnsignedEq
	}
}

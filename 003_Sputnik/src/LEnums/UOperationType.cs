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
		PrintArrayHash
	}
}

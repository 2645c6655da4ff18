namespace Sputnik.LEnums {
	/// <summary>
	/// Operations that USv.HandleVops may take over before the scalar operators run: element-wise
	/// work on arrays, bitwise work on strings and binary data, and operator overloads of objects.
	/// The first three values are also the codes USv.DoStrVop takes for its character operations.
	/// </summary>
	public enum UVops : byte {
		And        = 0,
		Or         = 1,
		Xor        = 2,
		Add        = 3,
		Sub        = 4,
		Mul        = 5,
		Divide     = 6,
		Modulo     = 7,
		LeftShift  = 8,
		RightShift = 9,
		Power      = 10
	}
}

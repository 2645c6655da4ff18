/*
 * Lists the target kinds for a cast, with explicit byte values from Error at 0 to Object at 20.
 */
using System;

namespace Sputnik.LEnums {
	public enum UCastType : byte {
		Error = 0,
		None = 1,
		Null = 2,
		Bool = 3,
		Char = 4,
		SByte = 5,
		Byte = 6,
		Int16 = 7,
		Int32 = 8,
		Int64 = 9,
		UInt16 = 10,
		UInt32 = 11,
		UInt64 = 12,
		IntPtr = 13,
		UIntPtr = 14,
		Float = 15,
		Double = 16,
		String = 17,
		Binary = 18,
		Array = 19,
		Object = 20,
	}
}

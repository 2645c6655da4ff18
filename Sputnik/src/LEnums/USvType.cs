using System;

namespace Sputnik.LEnums {
	/// <summary>
	/// Runtime value types stored as a byte. Error is 0, so a zeroed value reads as Error.
	/// </summary>
	public enum USvType : byte {
		Error   =  0,
		Null    =  1,
		Bool    =  2,
		Char    =  3,
		Int64   =  4,
		UInt64  =  5,
		Float   =  6,
		Double  =  7,
		String  =  8,
		IntPtr  =  9,
		UIntPtr = 10,
		Binary  = 11,
		Array   = 12,
		Object  = 13,
		// A value that was never given any content, such as a macro with nothing to report.
		Undefined = 14,
		// No kind assigned yet; RawType starts here until a SetValue call records the stored kind.
		None    = 15
	}
}

/*
 * Bit options for searching an array: strict, recursive, string and case-insensitive matching.
 */
using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UInArrayFlags {
		None       =  0,
		Strict     = (1 << 0),
		Recursive  = (1 << 1),
		String     = (1 << 2),
		IgnoreCase = (1 << 3)
	}
}

/*
 * Independent bit options for sorting, with each member one bit above None.
 */
using System;

namespace Sputnik.LEnums {

	[Flags]
	public enum USortFlags {
		None = 0,
		NoReturn = 1 << 0,
		DoHash = 1 << 1,
		DoCaseInsensitive = 1 << 2,
		DoOrdinal = 1 << 3,
		IncludeAll = 1 << 4,
		Recursive = 1 << 5
	}
}

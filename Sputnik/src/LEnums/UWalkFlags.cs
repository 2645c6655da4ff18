/*
 * Walk option bits; None has the value 1, so no member is zero.
 */
using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UWalkFlags {
		None      = 1 << 0,
		Clone     = 1 << 1,
		ByKey     = 1 << 2,
		NoKey     = 1 << 3,
		NoValue   = 1 << 4,
		Recursive = 1 << 5
	}
}

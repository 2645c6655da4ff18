/*
 * Bit flags for glob matching and for glob listing; each enum assigns its own bits, so NoEscape
 * has a different value in each.
 */
using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UGlobMatchOptions {
		None     = 0,
		CaseFold = 1 << 4,
		Period   = 1 << 2,
		NoEscape = 1 << 0,
		PathName = 1 << 1
	}

	[Flags]
	public enum UGlobOptions {
		None     = 0,
		Mark     = 1 << 3,
		NoCheck  = 1 << 4,
		NoSort   = 1 << 5,
		Brace    = 1 << 7,
		NoEscape = 1 << 12,
		OnlyDir  = 1 << 30,
		StopOnError = 1 << 2
	}
}

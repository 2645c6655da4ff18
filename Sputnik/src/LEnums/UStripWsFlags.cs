using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UStripWsFlags : byte {
		None                    =  0,
		StripLeading            = (1 << 0),
		StripTrailing           = (1 << 1),
		StripLeadingAndTrailing = (StripLeading | StripTrailing),
		StripDoubleSpaces       = (1 << 2),
		StripAllSpaces          = (1 << 3),
		// Both ends and everything between: no whitespace is left anywhere in the text.
		WsBoth                  = (StripLeadingAndTrailing | StripAllSpaces),
	}
}

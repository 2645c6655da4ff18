/*
 * Function flag bits; DontSpawnStack has no bit of its own and is Synchronized and
 * AbstractOverride together.
 */
using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UFunctionFlags {
		None              = 0x00000000,
		Generator         = 0x00000001,
		Abstract          = 0x00000002,
		AbstractOverride  = 0x00000004,
		Synchronized      = 0x00000008,
		DontSpawnStack    = Synchronized | AbstractOverride
	}
}

/*
 * Bit flags that adjust how code runs; None is zero and each other flag has its own bit.
 */
using System;

namespace Sputnik.LEnums {
	[Flags]
	public enum UCodeExecFlags : uint {
		None             = 0x00000000,
		DoNotExecute     = 0x00000001,
		DoNotAddTokens   = 0x00000002,
		DoNotRemoveTokens = 0x00000004,
		CreateNewStack   = 0x00000008,
		NewInstance      = 0x00000010
	}
}

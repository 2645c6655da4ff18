/*
 * NBT tag kinds stored as one byte: End is 0, scalars run 1 to 11, arrays 12 to 21, and containers
 * follow; Error is 0xFF.
 */
using Sputnik.LString;
using System;
using System.Collections.Generic;

namespace Sputnik.LNbt {
	public enum NbtType : byte {
		Error       = 0xff,
		End         = 0,
		Byte        = 1,
		Short       = 2,
		UShort      = 3,
		Int         = 4,
		UInt        = 5,
		Long        = 6,
		ULong       = 7,
		Float       = 8,
		Double      = 9,
		String      = 10,
		Sv          = 11,
		ByteArray   = 12,
		ShortArray  = 13,
		UShortArray = 14,
		IntArray    = 15,
		UIntArray   = 16,
		LongArray   = 17,
		ULongArray  = 18,
		FloatArray  = 19,
		DoubleArray = 20,
		StringArray = 21,
		Av          = 22,
		List        = 23,
		ListEx      = 24,
		Compound    = 25,
		/// <summary>
		/// No member takes 26, so Final sits at 27, after Compound at 25.
		/// </summary>
		Final       = 27,
	}
}

/*
 * Declares two ushort-backed enums, one of which is a bit-flags set.
 */
using System;

namespace A
{
	public enum JT : ushort
	{
		Y = 0,
		K = 1,
		J = 2
	}

	[Flags]
	public enum KD : ushort
	{
		Y = 0,
		K = 1,
		J = 2,
		/// <summary>
		/// L sets both the K and J bits (1 | 2 = 3).
		/// </summary>
		L = 3
	}
}

/*
 * Declares a uint flag set of two bits plus their combination.
 */
using System;

namespace PitbullPro
{
	[Flags]
	public enum DK : uint
	{
		Y = 0u,
		K = 1u,
		J = 2u,
		/// <summary>
		/// L is K and J together (1 | 2).
		/// </summary>
		L = 3u
	}
}

/*
 * Declares a uint flag set whose only nonzero value is 1.
 */
using System;

namespace PitbullPro
{
	[Flags]
	public enum DG : uint
	{
		Y = 0u,
		K = 1u,
		/// <summary>
		/// J equals K, so both name the same bit.
		/// </summary>
		J = 1u
	}
}

/*
 * Defines two combinable uint bit flags plus their union.
 */
using System;

namespace PitbullPro
{
	[Flags]
	public enum StateFlags : uint
	{
		None = 0u,
		First = 1u,
		Second = 2u,
		/// <summary>
		/// Equals First | Second, the value with both bits set.
		/// </summary>
		Both = 3u
	}
}

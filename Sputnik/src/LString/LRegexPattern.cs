/*
 * Three flag sets, for regex matching, regex replacement and character translation. In each one,
 * None is bit 0 (value 1) rather than zero, and bit positions are assigned separately per enum, so
 * a name found in two of them, such as IgnoreCase, holds different values.
 */
using System;

namespace Sputnik.LString {
	[Flags]
	public enum URegexMatchPatternFlags {
		None                 = 1 << 0,
		IgnoreCase           = 1 << 1,
		MultiLine            = 1 << 2,
		SingleLine           = 1 << 3,
		AllowRecompile       = 1 << 4,
		MatchAll             = 1 << 5,
		SingleDimensionMatchAll = 1 << 6,
		Ignore0Group         = 1 << 7,
		Expand               = 1 << 8,
		AdditionalInfo       = 1 << 9,
		AdditionalInfoEx     = 1 << 10,
		RightToLeft          = 1 << 11,
		ExplicitCapture      = 1 << 12,
		CultureInvariant     = 1 << 13,
		FullArrayMatch       = 1 << 14,
		ArrayMatchKeys       = 1 << 15,
		ResolvePattern       = 1 << 16
	}

	[Flags]
	public enum URegexReplacePatternFlags {
		None               = 1 << 0,
		IsExpression       = 1 << 1,
		ReplaceMulti       = 1 << 2,
		IgnoreCase         = 1 << 3,
		MultiLine          = 1 << 4,
		SingleLine         = 1 << 5,
		AllowRecompile     = 1 << 6,
		Expand             = 1 << 7,
		NonDestructive     = 1 << 8,
		RightToLeft        = 1 << 9,
		ExplicitCapture    = 1 << 10,
		CultureInvariant   = 1 << 11,
		ResolveString      = 1 << 12,
		ResolveReplace     = 1 << 13,
		ArrayReplaceKeys   = 1 << 14
	}

	/// <summary>
	/// Translation options, each a distinct bit from 1 &lt;&lt; 0 up to 1 &lt;&lt; 7.
	/// </summary>
	[Flags]
	public enum UTrPatternFlags {
		None              = 1 << 0,
		AllowRecompile    = 1 << 1,
		DeleteNotReplaed  = 1 << 2,
		Squash            = 1 << 3,
		IgnoreCase        = 1 << 4,
		ResolveSearch     = 1 << 5,
		ResolveReplace    = 1 << 6,
		NonDestructive    = 1 << 7
	}
}

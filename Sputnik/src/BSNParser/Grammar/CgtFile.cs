/*
 * Defines grammar file versions and the character codes that tag the file's records and entries.
 */
using Sputnik.BSNParser.Grammar;
using System;

namespace Sputnik.BSNParser.Grammar {
	public enum CgtVersion {
		None,
		V1_0,
		V4_2,
		V4_2_0
	}

	/// <summary>
	/// Each member's value is the code of its tag character, so a tag converts to the member by a
	/// cast.
	/// </summary>
	internal enum CgtRecordType {
		Parameters = 'P',
		TableCounts = 'T',
		Initial = 'I',
		Symbols = 'S',
		Charsets = 'C',
		PackedCharsets = 'c',
		Rules = 'R',
		DfaStates = 'D',
		LRStates = 'L',
		Comment = '!'
	}

	internal enum CgtEntryType {
		Empty = 'E',
		Integer = 'I',
		String = 'S',
		Boolean = 'B',
		Byte = 'b'
	}
}

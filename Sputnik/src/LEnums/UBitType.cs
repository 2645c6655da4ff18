/*
 * Names binary field layouts: padded, encoded and terminated strings, bit and hex strings,
 * characters, integers of several widths, floats, doubles and pointers.
 */
using System;

namespace Sputnik.LEnums {
	public enum UBitType {
		/// <summary>
		/// Members have implicit values counted from zero in this order, so inserting one shifts
		/// the value of every member after it.
		/// </summary>
		NullPaddedAsciiString,
		SpacePaddedAsciiString,
		NullPaddedAsciiStringWithNulTerminator,
		UuEncodedString,
		BitStringAscendingOrder,
		BitStringDescendingOrder,
		HexStringLowNibble,
		HexStringHighNibble,
		SignedAsciiChar,
		UnsignedAsciiChar,
		SignedUnicodeChar,
		UnsignedUnicodeChar,
		SignedInteger,
		UnsignedInteger,
		SignedShort,
		/// <summary>
		/// The Be and Le suffixes name big- and little-endian byte order; the unsuffixed form
		/// carries no order in its name.
		/// </summary>
		SignedShortBe,
		SignedShortLe,
		UnsignedShort,
		UnsignedShortBe,
		UnsignedShortLe,
		SignedLong,
		SignedLongBe,
		SignedLongLe,
		UnsignedLong,
		UnsignedLongBe,
		UnsignedLongLe,
		UnsignedQuad,
		UnsignedQuadBe,
		UnsignedQuadLe,
		SignedQuad,
		SignedQuadBe,
		SignedQuadLe,
		Float,
		FloatBe,
		FloatLe,
		Double,
		DoubleBe,
		DoubleLe,
		SignedPointer,
		UnsignedPointer,
		StringUtf8With1ByteNullTerminator,
		StringUtf7With1ByteNullTerminator,
		StringUtf16With2ByteNullTerminator,
		StringBeWith2ByteNullTerminator,
		StringUtf32BeWith4ByteNullTerminator,
		StringUtf32With4ByteNullTerminator,
		StringAsciiWith1ByteNullTerminator,
		StringAsciiWithoutNullTerminator
	}
}

/*
 * Encodings a detector can report, with byte-order-marked and unmarked UTF forms kept apart.
 */
using System.Text;

namespace Sputnik.LEnums {
	public enum UDetectedEncoding {
		None,
		Ansi,
		Ascii,
		Utf8Bom,
		Utf8Nobom,
		Utf16LeBom,
		Utf16LeNoBom,
		Utf16BeBom,
		Utf16BeNoBom
	}
}

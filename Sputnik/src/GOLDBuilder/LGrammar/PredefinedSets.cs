using GOLDBuilder.LClasses;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GOLDBuilder.LGrammar {
	/// <summary>
	/// The character sets a grammar can use without defining them, and the numeric set names
	/// {#65}, {&amp;41}, {#48 .. #57} and {&amp;30 .. &amp;39} (decimal or hexadecimal character
	/// codes, a single one or an inclusive range).
	/// </summary>
	public static class PredefinedSets {
		private static readonly Dictionary<String, CharRanges> sets = Create();

		private static Dictionary<String, CharRanges> Create() {
			Dictionary<String, CharRanges> result = new Dictionary<String, CharRanges>(StringComparer.OrdinalIgnoreCase);
			CharRanges digit = CharRanges.FromRange('0', '9');
			CharRanges letter = CharRanges.FromRange('A', 'Z').Union(CharRanges.FromRange('a', 'z'));
			result["HT"] = CharRanges.FromChar(0x09);
			result["LF"] = CharRanges.FromChar(0x0A);
			result["VT"] = CharRanges.FromChar(0x0B);
			result["FF"] = CharRanges.FromChar(0x0C);
			result["CR"] = CharRanges.FromChar(0x0D);
			result["Space"] = CharRanges.FromChar(0x20);
			result["NBSP"] = CharRanges.FromChar(0xA0);
			result["LS"] = CharRanges.FromChar(0x2028);
			result["PS"] = CharRanges.FromChar(0x2029);
			result["Euro Sign"] = CharRanges.FromChar(0x20AC);
			result["Number"] = digit;
			result["Digit"] = digit;
			result["Letter"] = letter;
			result["AlphaNumeric"] = letter.Union(digit);
			result["Printable"] = CharRanges.FromRange(0x20, 0x7E).Union(CharRanges.FromRange(0xA0, 0xFF));
			result["Letter Extended"] = CharRanges.FromRange(0xC0, 0xD6).Union(CharRanges.FromRange(0xD8, 0xF6)).Union(CharRanges.FromRange(0xF8, 0xFF));
			result["Printable Extended"] = CharRanges.FromRange(0xA1, 0xFF);
			result["Whitespace"] = CharRanges.FromRange(0x09, 0x0D).Union(CharRanges.FromChar(0x20)).Union(CharRanges.FromChar(0xA0));
			result["Control Codes"] = CharRanges.FromRange(0x01, 0x1F).Union(CharRanges.FromChar(0x7F));
			// Every character a table can hold, the UTF-16 surrogate halves included so that
			// characters beyond the first plane pass through as their two halves.
			CharRanges allValid = CharRanges.FromRange(0x01, 0xFFFD);
			result["All Valid"] = allValid;
			result["All Printable"] = allValid.Difference(CharRanges.FromRange(0x01, 0x1F)).Difference(CharRanges.FromRange(0x7F, 0x9F));
			result["All Whitespace"] = result["Whitespace"].Union(CharRanges.FromChar(0x85)).Union(CharRanges.FromChar(0x1680)).Union(CharRanges.FromRange(0x2000, 0x200A)).Union(CharRanges.FromRange(0x2028, 0x2029)).Union(CharRanges.FromChar(0x202F)).Union(CharRanges.FromChar(0x205F)).Union(CharRanges.FromChar(0x3000));
			return result;
		}

		/// <summary>
		/// Resolves a predefined or numeric set name; returns null for any other name.
		/// </summary>
		public static CharRanges Find(String name) {
			CharRanges set;
			if (sets.TryGetValue(name.Trim(), out set)) {
				return set;
			}
			return ParseNumeric(name);
		}

		private static CharRanges ParseNumeric(String name) {
			String[] parts = name.Split(new[] { ".." }, StringSplitOptions.None);
			if (parts.Length > 2) {
				return null;
			}
			Int32 first;
			if (!ParseCode(parts[0], out first)) {
				return null;
			}
			Int32 last = first;
			if (parts.Length == 2 && !ParseCode(parts[1], out last)) {
				return null;
			}
			return CharRanges.FromRange(first, last);
		}

		private static Boolean ParseCode(String text, out Int32 code) {
			text = text.Trim();
			code = 0;
			if (text.Length < 2) {
				return false;
			}
			Boolean ok;
			if (text[0] == '#') {
				ok = Int32.TryParse(text.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out code);
			} else if (text[0] == '&') {
				ok = Int32.TryParse(text.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code);
			} else {
				return false;
			}
			return ok && code >= 0 && code <= CharRanges.MaxChar;
		}
	}
}

using System;
using System.Text;

namespace Sputnik.BSNParser.Utils {
	/// <summary>
	/// Spelling rules for symbol names shared by the rule declarations, the symbol display and
	/// the grammar compiler.
	/// </summary>
	public static class GrammarNames {
		/// <summary>
		/// True for the characters a terminal name may use without quotes.
		/// </summary>
		public static Boolean IsBareTerminalChar(Char ch) {
			return Char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == '.';
		}

		/// <summary>
		/// True when name can be written in a rule without quotes.
		/// </summary>
		public static Boolean IsBareTerminal(String name) {
			if (String.IsNullOrEmpty(name)) {
				return false;
			}
			// A leading '-' or '.' would read as an operator or a number, so such names are quoted.
			if (!Char.IsLetterOrDigit(name[0]) && name[0] != '_') {
				return false;
			}
			foreach (Char ch in name) {
				if (!IsBareTerminalChar(ch)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Writes a terminal name the way rules spell it: bare when it is a plain word, otherwise
		/// between single quotes with any quote doubled. A lone quote is written ''.
		/// </summary>
		public static String QuoteTerminal(String name) {
			if (IsBareTerminal(name)) {
				return name;
			}
			if (name == "'") {
				return "''";
			}
			return "'" + name.Replace("'", "''") + "'";
		}

		/// <summary>
		/// Turns a symbol name into a valid XML element name: letters, digits, '_' and (after the
		/// first character) '-' and '.' are kept, every other character becomes _xHHHH_.
		/// </summary>
		public static String ToXmlName(String name) {
			if (String.IsNullOrEmpty(name)) {
				return "_";
			}
			StringBuilder sb = new StringBuilder(name.Length);
			for (Int32 i = 0; i < name.Length; i++) {
				Char ch = name[i];
				Boolean keep = Char.IsLetter(ch) || ch == '_' || (i > 0 && (Char.IsDigit(ch) || ch == '-' || ch == '.'));
				if (keep) {
					sb.Append(ch);
				} else {
					sb.Append("_x").Append(((Int32)ch).ToString("X4")).Append('_');
				}
			}
			return sb.ToString();
		}
	}
}

using System;
using System.Collections.Generic;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A character set of the lexer DFA. The compiled tables store every member character; they
	/// are kept sorted so membership is a binary search.
	/// </summary>
	public sealed class CharSet {
		private readonly Int32 index;
		private readonly Char[] chars;

		internal CharSet(Int32 index, IEnumerable<Char> characters) {
			this.index = index;
			List<Char> list = new List<Char>(characters);
			list.Sort();
			Int32 count = 0;
			for (Int32 i = 0; i < list.Count; i++) {
				if (count == 0 || list[count - 1] != list[i]) {
					list[count++] = list[i];
				}
			}
			chars = new Char[count];
			list.CopyTo(0, chars, 0, count);
		}

		public Boolean Contains(Char ch) {
			return Array.BinarySearch(chars, ch) >= 0;
		}

		public override String ToString() {
			return "{Set " + index + ": " + chars.Length + " chars}";
		}
	}
}

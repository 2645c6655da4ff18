using System;
using System.Collections.Generic;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A fixed-size set of small integers (symbol indices) for the LALR lookahead sets.
	/// </summary>
	public sealed class BitSet {
		private readonly UInt64[] words;

		public BitSet(Int32 size) {
			words = new UInt64[(size + 63) / 64];
		}

		public BitSet Clone() {
			BitSet copy = new BitSet(words.Length * 64);
			Array.Copy(words, copy.words, words.Length);
			return copy;
		}

		/// <summary>
		/// Adds bit; returns true when it was not there yet.
		/// </summary>
		public Boolean Add(Int32 bit) {
			UInt64 mask = 1UL << (bit & 63);
			if ((words[bit >> 6] & mask) != 0) {
				return false;
			}
			words[bit >> 6] |= mask;
			return true;
		}

		/// <summary>
		/// Adds every member of other; returns true when anything was added.
		/// </summary>
		public Boolean UnionWith(BitSet other) {
			Boolean changed = false;
			for (Int32 i = 0; i < words.Length; i++) {
				UInt64 merged = words[i] | other.words[i];
				if (merged != words[i]) {
					words[i] = merged;
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// The members in ascending order.
		/// </summary>
		public IEnumerable<Int32> Members {
			get {
				for (Int32 i = 0; i < words.Length; i++) {
					UInt64 word = words[i];
					for (Int32 b = 0; word != 0; b++, word >>= 1) {
						if ((word & 1) != 0) {
							yield return i * 64 + b;
						}
					}
				}
			}
		}
	}
}

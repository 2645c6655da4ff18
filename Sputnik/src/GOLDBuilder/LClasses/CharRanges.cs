using System;
using System.Collections.Generic;
using System.Text;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// An immutable set of characters kept as sorted, disjoint, non-adjacent ranges, so large
	/// sets such as every valid character stay small.
	/// </summary>
	public sealed class CharRanges : IEquatable<CharRanges> {
		public const Int32 MaxChar = 0xFFFF;

		public static readonly CharRanges Empty = new CharRanges(new Int32[0]);

		// Pairs of inclusive bounds: lo0, hi0, lo1, hi1 ...
		private readonly Int32[] bounds;

		private CharRanges(Int32[] bounds) {
			this.bounds = bounds;
		}

		public static CharRanges FromRange(Int32 first, Int32 last) {
			if (first > last) {
				return Empty;
			}
			return new CharRanges(new[] { Math.Max(0, first), Math.Min(MaxChar, last) });
		}

		public static CharRanges FromChar(Int32 ch) {
			return FromRange(ch, ch);
		}

		public static CharRanges FromChars(IEnumerable<Char> chars) {
			List<Int32> sorted = new List<Int32>();
			foreach (Char ch in chars) {
				sorted.Add(ch);
			}
			sorted.Sort();
			List<Int32> result = new List<Int32>();
			foreach (Int32 ch in sorted) {
				Int32 n = result.Count;
				if (n > 0 && ch <= result[n - 1] + 1) {
					result[n - 1] = Math.Max(result[n - 1], ch);
				} else {
					result.Add(ch);
					result.Add(ch);
				}
			}
			return new CharRanges(result.ToArray());
		}

		public Boolean IsEmpty => bounds.Length == 0;

		public Int32 RangeCount => bounds.Length / 2;

		public Int32 RangeStart(Int32 i) {
			return bounds[2 * i];
		}

		public Int32 RangeEnd(Int32 i) {
			return bounds[2 * i + 1];
		}

		/// <summary>
		/// The number of characters in the set.
		/// </summary>
		public Int32 Count {
			get {
				Int32 count = 0;
				for (Int32 i = 0; i < bounds.Length; i += 2) {
					count += bounds[i + 1] - bounds[i] + 1;
				}
				return count;
			}
		}

		public Boolean Contains(Int32 ch) {
			Int32 lo = 0;
			Int32 hi = RangeCount - 1;
			while (lo <= hi) {
				Int32 mid = (lo + hi) / 2;
				if (ch < bounds[2 * mid]) {
					hi = mid - 1;
				} else if (ch > bounds[2 * mid + 1]) {
					lo = mid + 1;
				} else {
					return true;
				}
			}
			return false;
		}

		private delegate Boolean Combine(Boolean inA, Boolean inB);

		/// <summary>
		/// Merges two sets with a membership rule by sweeping over all range bounds.
		/// </summary>
		private static CharRanges Merge(CharRanges a, CharRanges b, Combine combine) {
			List<Int32> points = new List<Int32>();
			for (Int32 i = 0; i < a.bounds.Length; i += 2) {
				points.Add(a.bounds[i]);
				points.Add(a.bounds[i + 1] + 1);
			}
			for (Int32 i = 0; i < b.bounds.Length; i += 2) {
				points.Add(b.bounds[i]);
				points.Add(b.bounds[i + 1] + 1);
			}
			points.Sort();
			List<Int32> result = new List<Int32>();
			for (Int32 i = 0; i < points.Count; i++) {
				Int32 start = points[i];
				if (i + 1 < points.Count && points[i + 1] == start) {
					continue;
				}
				Int32 next = i + 1 < points.Count ? points[i + 1] : start;
				if (next <= start) {
					continue;
				}
				if (combine(a.Contains(start), b.Contains(start))) {
					Int32 n = result.Count;
					if (n > 0 && result[n - 1] + 1 == start) {
						result[n - 1] = next - 1;
					} else {
						result.Add(start);
						result.Add(next - 1);
					}
				}
			}
			return new CharRanges(result.ToArray());
		}

		public CharRanges Union(CharRanges other) {
			return Merge(this, other, (x, y) => x || y);
		}

		public CharRanges Difference(CharRanges other) {
			return Merge(this, other, (x, y) => x && !y);
		}

		/// <summary>
		/// Adds the other case of every letter in the set, for grammars that are not case
		/// sensitive. Only the letters of ASCII and Latin-1 are folded (A-Z with a-z, and
		/// &amp;C0-&amp;DE with &amp;E0-&amp;FE apart from the signs &amp;D7 and &amp;F7), by a fixed table,
		/// so the tables come out the same on every runtime.
		/// </summary>
		public CharRanges FoldCase() {
			List<Char> extra = new List<Char>();
			for (Int32 upper = 'A'; upper <= 0xDE; upper++) {
				Boolean letter = (upper <= 'Z') || (upper >= 0xC0 && upper != 0xD7);
				if (!letter) {
					continue;
				}
				Int32 lower = upper + 0x20;
				if (Contains(upper) || Contains(lower)) {
					extra.Add((Char)upper);
					extra.Add((Char)lower);
				}
			}
			return extra.Count == 0 ? this : Union(FromChars(extra));
		}

		/// <summary>
		/// Every member character in ascending order, the form the compiled tables store.
		/// </summary>
		public String ToCharString() {
			StringBuilder sb = new StringBuilder(Count);
			for (Int32 i = 0; i < bounds.Length; i += 2) {
				for (Int32 ch = bounds[i]; ch <= bounds[i + 1]; ch++) {
					sb.Append((Char)ch);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// A short readable form such as [a-z_] used in log messages.
		/// </summary>
		public override String ToString() {
			StringBuilder sb = new StringBuilder("[");
			for (Int32 i = 0; i < bounds.Length && i < 40; i += 2) {
				sb.Append(Show(bounds[i]));
				if (bounds[i + 1] != bounds[i]) {
					sb.Append('-').Append(Show(bounds[i + 1]));
				}
			}
			if (bounds.Length > 40) {
				sb.Append("...");
			}
			return sb.Append(']').ToString();
		}

		private static String Show(Int32 ch) {
			return ch > 32 && ch < 127 ? ((Char)ch).ToString() : "&" + ch.ToString("X");
		}

		/// <summary>
		/// A key that is equal for equal sets.
		/// </summary>
		public String Key {
			get {
				StringBuilder sb = new StringBuilder();
				foreach (Int32 bound in bounds) {
					sb.Append(bound.ToString("X")).Append(',');
				}
				return sb.ToString();
			}
		}

		public Boolean Equals(CharRanges other) {
			if (other == null || other.bounds.Length != bounds.Length) {
				return false;
			}
			for (Int32 i = 0; i < bounds.Length; i++) {
				if (bounds[i] != other.bounds[i]) {
					return false;
				}
			}
			return true;
		}

		public override Boolean Equals(Object obj) {
			return Equals(obj as CharRanges);
		}

		public override Int32 GetHashCode() {
			Int32 hash = 17;
			foreach (Int32 bound in bounds) {
				hash = hash * 31 + bound;
			}
			return hash;
		}
	}
}

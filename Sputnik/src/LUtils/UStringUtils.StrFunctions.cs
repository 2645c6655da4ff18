using System;
using System.Collections.Generic;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// The C-style string functions (strpos, strchr, strspn, strtok, strcmp ...) and the shuffles,
    /// sorts and wildcard tests built on them. Positions are 0-based and absolute; a search that
    /// finds nothing gives -1. Where an offset and a length are taken they are resolved by
    /// UMathUtils.OffsetCalc, and the length only applies when hasLength is set.
    /// </summary>
    public static partial class UStringUtils
    {
        #region Window

        /// <summary>
        /// Resolves offset and length against str and clamps the result to the string.
        /// </summary>
        private static bool Window(string str, int offset, bool hasLength, int length, out int start, out int count)
        {
            start = 0;
            count = 0;
            if (str == null)
            {
                return false;
            }

            var elem = UMathUtils.OffsetCalc(str.Length, offset, hasLength, length);
            if (!elem.IsValid)
            {
                return false;
            }

            start = Math.Max(0, Math.Min(elem.Start, str.Length));
            count = Math.Max(0, Math.Min(elem.Length, str.Length - start));
            return true;
        }

        #endregion

        #region Searches

        /// <summary>
        /// Position of needle in the window of haystack, the last one when reverse is set. An empty
        /// needle is found at the window start (its end when reversed) unless noEmpty is set, in
        /// which case it is not found.
        /// </summary>
        public static int StrPos(string haystack, string needle, bool ignoreCase, bool noEmpty, bool reverse,
            int offset, bool hasLength, int length)
        {
            haystack ??= Empty;
            if (string.IsNullOrEmpty(needle))
            {
                if (noEmpty || !Window(haystack, offset, hasLength, length, out var start, out var count))
                {
                    return -1;
                }

                return reverse ? start + count : start;
            }

            return reverse
                ? LastIndexOf(haystack, needle, offset, length, ignoreCase, hasLength)
                : IndexOf(haystack, needle, offset, length, ignoreCase, hasLength);
        }

        /// <summary>
        /// Position of the n-th (from 1) occurrence of needle inside the window; occurrences do not
        /// overlap. An empty needle is found at the window start unless noEmpty is set.
        /// </summary>
        public static int InStr(string haystack, string needle, bool noEmpty, int n, int offset, bool hasLength, int length)
        {
            if (n <= 0 || !Window(haystack, offset, hasLength, length, out var start, out var count))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(needle))
            {
                return noEmpty ? -1 : start;
            }

            var end = start + count;
            var pos = start;
            var found = 0;
            while (end - pos >= needle.Length)
            {
                var idx = haystack.IndexOf(needle, pos, end - pos, StringComparison.Ordinal);
                if (idx < 0)
                {
                    return -1;
                }

                if (++found == n)
                {
                    return idx;
                }

                pos = idx + needle.Length;
            }

            return -1;
        }

        /// <summary>
        /// Position of the n-th (from 1) occurrence of needle counted from the end of the window;
        /// occurrences do not overlap. An empty needle is found at the window end unless noEmpty is
        /// set.
        /// </summary>
        public static int InStrRev(string haystack, string needle, bool noEmpty, int n, int offset, bool hasLength, int length)
        {
            if (n <= 0 || !Window(haystack, offset, hasLength, length, out var start, out var count))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(needle))
            {
                return noEmpty ? -1 : start + count;
            }

            var searchEnd = start + count;
            var found = 0;
            while (searchEnd - start >= needle.Length)
            {
                var idx = haystack.LastIndexOf(needle, searchEnd - 1, searchEnd - start, StringComparison.Ordinal);
                if (idx < 0)
                {
                    return -1;
                }

                if (++found == n)
                {
                    return idx;
                }

                searchEnd = idx;
            }

            return -1;
        }

        /// <summary>
        /// Position of the first needle character in the window.
        /// </summary>
        public static int StrChr(string haystack, char needle, int offset, bool hasLength, int length)
        {
            if (!Window(haystack, offset, hasLength, length, out var start, out var count) || count == 0)
            {
                return -1;
            }

            return haystack.IndexOf(needle, start, count);
        }

        /// <summary>
        /// Position of the last needle character in the window.
        /// </summary>
        public static int StrrChr(string haystack, char needle, int offset, bool hasLength, int length)
        {
            if (!Window(haystack, offset, hasLength, length, out var start, out var count) || count == 0)
            {
                return -1;
            }

            return haystack.LastIndexOf(needle, start + count - 1, count);
        }

        /// <summary>
        /// Position of the first character of the window that is one of chars.
        /// </summary>
        public static int Strpbrk(string str, string chars, int offset, bool hasLength, int length)
        {
            if (string.IsNullOrEmpty(chars) || !Window(str, offset, hasLength, length, out var start, out var count) || count == 0)
            {
                return -1;
            }

            return str.IndexOfAny(chars.ToCharArray(), start, count);
        }

        /// <summary>
        /// Length of the leading part of the window made only of characters in charlist.
        /// </summary>
        public static int StrSpn(string haystack, string charlist, int start, bool hasLength, int length)
        {
            return Span(haystack, charlist, start, hasLength, length, true);
        }

        /// <summary>
        /// Length of the leading part of the window made only of characters not in charlist.
        /// </summary>
        public static int StrCSpn(string haystack, string charlist, int start, bool hasLength, int length)
        {
            return Span(haystack, charlist, start, hasLength, length, false);
        }

        private static int Span(string haystack, string charlist, int offset, bool hasLength, int length, bool inSet)
        {
            if (!Window(haystack, offset, hasLength, length, out var start, out var count))
            {
                return 0;
            }

            charlist ??= Empty;
            var n = 0;
            while (n < count && (charlist.IndexOf(haystack[start + n]) >= 0) == inSet)
            {
                n++;
            }

            return n;
        }

        /// <summary>
        /// The part of the window from the first (or, with last, the final) occurrence of search
        /// to the window end, or the part before it when before is set. Null when not found.
        /// For example "user@example.com" with "@" gives "@example.com", or "user" before.
        /// </summary>
        public static string StrStr(string haystack, string search, bool before, bool ignoreCase, bool last,
            int offset, bool hasLength, int length)
        {
            if (search == null || !Window(haystack, offset, hasLength, length, out var start, out var count))
            {
                return null;
            }

            var window = haystack.Substring(start, count);
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var pos = last ? window.LastIndexOf(search, comparison) : window.IndexOf(search, comparison);
            if (pos < 0)
            {
                return null;
            }

            return before ? window.Substring(0, pos) : window.Substring(pos);
        }

        #endregion

        #region Comparisons

        /// <summary>
        /// Ordinal comparison giving -1, 0 or 1.
        /// </summary>
        public static int StrCmp(string input, string to)
        {
            return Math.Sign(string.CompareOrdinal(input ?? Empty, to ?? Empty));
        }

        /// <summary>
        /// Compares the window of input with to (cut to length characters when a length is
        /// given), giving -1, 0 or 1.
        /// </summary>
        public static int StrCmp(string input, string to, bool ignoreCase, int offset, bool hasLength, int length)
        {
            input ??= Empty;
            to ??= Empty;
            var part = Window(input, offset, hasLength, length, out var start, out var count)
                ? input.Substring(start, count)
                : Empty;

            if (hasLength && length >= 0 && to.Length > length)
            {
                to = to.Substring(0, length);
            }

            return Math.Sign(string.Compare(part, to,
                ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        /// <summary>
        /// Natural-order comparison: runs of digits compare by value ("img12" after "img10" and
        /// "img2"), everything else by character. Gives -1, 0 or 1.
        /// </summary>
        public static int StrNatCmp(string left, string right, bool ignoreCase)
        {
            return NaturalCompare(left ?? Empty, right ?? Empty, ignoreCase, false);
        }

        /// <summary>
        /// Version-order comparison: like the natural order, but a digit run with leading zeros is
        /// a fraction, so "1.010" sorts before "1.09" and "000" before "00" before "0". Gives -1, 0
        /// or 1.
        /// </summary>
        public static int StrVersCmp(string left, string right, bool ignoreCase)
        {
            return NaturalCompare(left ?? Empty, right ?? Empty, ignoreCase, true);
        }

        private static int NaturalCompare(string a, string b, bool ignoreCase, bool fractions)
        {
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                var ca = a[i];
                var cb = b[j];
                if (ca >= '0' && ca <= '9' && cb >= '0' && cb <= '9')
                {
                    var ri = i;
                    while (ri < a.Length && a[ri] >= '0' && a[ri] <= '9') ri++;
                    var rj = j;
                    while (rj < b.Length && b[rj] >= '0' && b[rj] <= '9') rj++;

                    var runA = a.Substring(i, ri - i);
                    var runB = b.Substring(j, rj - j);
                    int cmp;
                    if (fractions && (runA[0] == '0' || runB[0] == '0'))
                    {
                        // Fractional parts: character order, and a run that is a prefix of the
                        // other is the bigger one.
                        cmp = string.CompareOrdinal(runA, runB);
                        var common = Math.Min(runA.Length, runB.Length);
                        if (string.CompareOrdinal(runA, 0, runB, 0, common) == 0)
                        {
                            cmp = runB.Length - runA.Length;
                        }
                    }
                    else
                    {
                        var na = runA.TrimStart('0');
                        var nb = runB.TrimStart('0');
                        cmp = na.Length != nb.Length ? na.Length - nb.Length : string.CompareOrdinal(na, nb);
                    }

                    if (cmp != 0)
                    {
                        return Math.Sign(cmp);
                    }

                    i = ri;
                    j = rj;
                    continue;
                }

                if (ignoreCase)
                {
                    ca = char.ToUpperInvariant(ca);
                    cb = char.ToUpperInvariant(cb);
                }

                if (ca != cb)
                {
                    return ca < cb ? -1 : 1;
                }

                i++;
                j++;
            }

            return Math.Sign((a.Length - i) - (b.Length - j));
        }

        #endregion

        #region Editing

        /// <summary>
        /// Removes every occurrence of search.
        /// </summary>
        public static string StrErase(string source, string search)
        {
            if (string.IsNullOrEmpty(source))
            {
                return Empty;
            }

            return string.IsNullOrEmpty(search) ? source : source.Replace(search, Empty);
        }

        /// <summary>
        /// Reverses the characters of the window and returns the whole string; a window that cannot
        /// be formed leaves the string as it is.
        /// </summary>
        public static string StrRev(string str, int offset, bool hasLength, int length)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            if (Window(str, offset, hasLength, length, out var start, out var count) && count > 1)
            {
                Array.Reverse(chars, start, count);
            }

            return new string(chars);
        }

        /// <summary>
        /// Inserts insert at pos; a negative pos counts from the end and positions are clamped to
        /// the string.
        /// </summary>
        public static string StrInsert(string text, string insert, int pos)
        {
            text ??= Empty;
            insert ??= Empty;
            if (pos < 0)
            {
                pos += text.Length;
            }

            pos = Math.Max(0, Math.Min(pos, text.Length));
            return text.Insert(pos, insert);
        }

        /// <summary>
        /// The character at offset (a negative offset counts from the end), or '\0' outside the
        /// string.
        /// </summary>
        public static char StrIndex(string str, int offset)
        {
            if (string.IsNullOrEmpty(str))
            {
                return '\0';
            }

            if (offset < 0)
            {
                offset += str.Length;
            }

            return offset >= 0 && offset < str.Length ? str[offset] : '\0';
        }

        /// <summary>
        /// The string with the character at offset (negative counts from the end) replaced by c;
        /// outside the string it is returned unchanged.
        /// </summary>
        public static string StrIndex(string str, int offset, char c)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            if (offset < 0)
            {
                offset += str.Length;
            }

            if (offset < 0 || offset >= str.Length)
            {
                return str;
            }

            var chars = str.ToCharArray();
            chars[offset] = c;
            return new string(chars);
        }

        [ThreadStatic]
        private static string _strTokText;

        [ThreadStatic]
        private static int _strTokPos;

        /// <summary>
        /// strtok: with a string, starts tokenizing it; with null, goes on with the last one. Runs
        /// of separator characters are skipped and the next token is returned, or null when none
        /// is left. Each thread keeps its own position.
        /// </summary>
        public static string StrTok(string str, string sep)
        {
            if (str != null)
            {
                _strTokText = str;
                _strTokPos = 0;
            }

            var text = _strTokText;
            if (text == null)
            {
                return null;
            }

            sep ??= Empty;
            var pos = _strTokPos;
            while (pos < text.Length && sep.IndexOf(text[pos]) >= 0)
            {
                pos++;
            }

            if (pos >= text.Length)
            {
                _strTokText = null;
                _strTokPos = 0;
                return null;
            }

            var start = pos;
            while (pos < text.Length && sep.IndexOf(text[pos]) < 0)
            {
                pos++;
            }

            var token = text.Substring(start, pos - start);
            _strTokPos = pos < text.Length ? pos + 1 : pos;
            return token;
        }

        /// <summary>
        /// Translates characters: each character of from becomes the character at the same place
        /// in to; extra characters of the longer one are ignored.
        /// </summary>
        public static string StrTr(string input, string from, string to)
        {
            if (string.IsNullOrEmpty(input))
            {
                return Empty;
            }

            from ??= Empty;
            to ??= Empty;
            var n = Math.Min(from.Length, to.Length);
            if (n == 0)
            {
                return input;
            }

            var chars = input.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                // The last mapping of a repeated character wins.
                var idx = from.LastIndexOf(chars[i], n - 1);
                if (idx >= 0)
                {
                    chars[i] = to[idx];
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Replaces every key of pairs with its value, trying the longest key first at each
        /// position; replaced text is not searched again. Empty keys are ignored.
        /// </summary>
        public static string StrTr(string input, UAv pairs)
        {
            if (string.IsNullOrEmpty(input))
            {
                return Empty;
            }

            if (pairs == null)
            {
                return input;
            }

            var map = new Dictionary<string, string>(StringComparer.Ordinal);
            var minLen = int.MaxValue;
            var maxLen = 0;
            foreach (var kv in pairs.GetHash())
            {
                if (string.IsNullOrEmpty(kv.Key))
                {
                    continue;
                }

                map[kv.Key] = kv.Value == null ? Empty : kv.Value.ToString();
                minLen = Math.Min(minLen, kv.Key.Length);
                maxLen = Math.Max(maxLen, kv.Key.Length);
            }

            if (map.Count == 0)
            {
                return input;
            }

            var sb = new StringBuilder(input.Length);
            var i = 0;
            while (i < input.Length)
            {
                var replaced = false;
                for (var len = Math.Min(maxLen, input.Length - i); len >= minLen; len--)
                {
                    if (map.TryGetValue(input.Substring(i, len), out var value))
                    {
                        sb.Append(value);
                        i += len;
                        replaced = true;
                        break;
                    }
                }

                if (!replaced)
                {
                    sb.Append(input[i]);
                    i++;
                }
            }

            return sb.ToString();
        }

        #endregion

        #region Sorting and shuffling

        /// <summary>
        /// Sorts the characters of src in place (stable insertion sort) and returns how many
        /// adjacent swaps were made. The order comes from order: when its first value is a live
        /// script function, that function is called with two one-character strings and its result
        /// compared with zero; otherwise the characters of the values, in turn, give the ranks
        /// (characters not listed come after the listed ones, in code order). An empty order sorts
        /// by character code.
        /// </summary>
        public static int StrSort(ref string src, UAv order, USpk spk)
        {
            if (string.IsNullOrEmpty(src))
            {
                return 0;
            }

            IUFunction comparer = null;
            var ranks = new Dictionary<char, int>();
            if (order != null && order.Count > 0)
            {
                var first = order[0];
                var func = first?.GetObject<IUFunction>();
                if (func != null && func.IsFunction && !func.IsFunctionDisposed && spk != null)
                {
                    comparer = func;
                }
                else
                {
                    foreach (var kv in order.GetHash())
                    {
                        foreach (var c in kv.Value?.ToString() ?? Empty)
                        {
                            if (!ranks.ContainsKey(c))
                            {
                                ranks[c] = ranks.Count;
                            }
                        }
                    }
                }
            }

            Func<char, char, int> compare;
            if (comparer != null)
            {
                compare = (x, y) => CallCompare(comparer, spk, x, y);
            }
            else
            {
                compare = (x, y) =>
                {
                    var hasX = ranks.TryGetValue(x, out var rx);
                    var hasY = ranks.TryGetValue(y, out var ry);
                    if (hasX && hasY) return rx.CompareTo(ry);
                    if (hasX) return -1;
                    if (hasY) return 1;
                    return x.CompareTo(y);
                };
            }

            var chars = src.ToCharArray();
            var swaps = 0;
            for (var i = 1; i < chars.Length; i++)
            {
                for (var j = i; j > 0 && compare(chars[j - 1], chars[j]) > 0; j--)
                {
                    (chars[j - 1], chars[j]) = (chars[j], chars[j - 1]);
                    swaps++;
                }
            }

            src = new string(chars);
            return swaps;
        }

        private static int CallCompare(IUFunction func, USpk spk, char x, char y)
        {
            using (var ustack = spk.NewStack())
            {
                var args = new USpkComputableList();
                args.Add(new USpkSvLink(new USv(x.ToString(), true)));
                args.Add(new USpkSvLink(new USv(y.ToString(), true)));

                ustack.ResetRetVar();
                spk.CallFunction(func, args, ustack, ustack);
                args.Clear();

                return Math.Sign(ustack.GetRetVar().ToInt32());
            }
        }

        /// <summary>
        /// The characters of str in random order.
        /// </summary>
        public static string StrShuffle(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            lock (UMathUtils.RandomLock)
            {
                Shuffle(chars, 0, chars.Length, SharedRandomUpTo);
            }

            return new string(chars);
        }

        /// <summary>
        /// The characters of str in an order fixed by seed: the same seed and text always give the
        /// same result.
        /// </summary>
        public static string StrShuffle(string str, int seed)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            var random = new Random(seed);
            Shuffle(chars, 0, chars.Length, max => random.Next(max + 1));
            return new string(chars);
        }

        /// <summary>
        /// The characters of str in the order given by the indexes in order (negative ones count
        /// from the end); characters no valid index names follow in their original order, and an
        /// index used twice counts once. For example "abc" with [2, 0] gives "cab".
        /// </summary>
        public static string StrShuffle(string str, UAv order)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var used = new bool[str.Length];
            var sb = new StringBuilder(str.Length);
            if (order != null)
            {
                foreach (var kv in order.GetHash())
                {
                    if (kv.Value == null)
                    {
                        continue;
                    }

                    var idx = kv.Value.ToInt32();
                    if (idx < 0)
                    {
                        idx += str.Length;
                    }

                    if (idx < 0 || idx >= str.Length || used[idx])
                    {
                        continue;
                    }

                    used[idx] = true;
                    sb.Append(str[idx]);
                }
            }

            for (var i = 0; i < str.Length; i++)
            {
                if (!used[i])
                {
                    sb.Append(str[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Shuffles the inside of every word (a run of letters and digits), keeping its first and
        /// last characters, so the text stays readable.
        /// </summary>
        public static string StrShuffleMid(string str)
        {
            lock (UMathUtils.RandomLock)
            {
                return ForEachWordMiddle(str, (chars, start, count, word) => Shuffle(chars, start, count, SharedRandomUpTo));
            }
        }

        /// <summary>
        /// Rotates the inside of every word left by shift places (a negative shift rotates right),
        /// keeping its first and last characters. "abcdef" with 1 gives "acdebf".
        /// </summary>
        public static string StrShuffleMid(string str, int shift)
        {
            return ForEachWordMiddle(str, (chars, start, count, word) => Rotate(chars, start, count, shift));
        }

        /// <summary>
        /// Like the shift form, with the shift of each word taken from shifts in turn (the list
        /// starts over when the words outnumber it).
        /// </summary>
        public static string StrShuffleMid(string str, UAv shifts)
        {
            var list = new List<int>();
            if (shifts != null)
            {
                foreach (var kv in shifts.GetHash())
                {
                    list.Add(kv.Value?.ToInt32() ?? 0);
                }
            }

            if (list.Count == 0)
            {
                return string.IsNullOrEmpty(str) ? Empty : str;
            }

            return ForEachWordMiddle(str, (chars, start, count, word) => Rotate(chars, start, count, list[word % list.Count]));
        }

        private static string ForEachWordMiddle(string str, Action<char[], int, int, int> action)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            var word = 0;
            var i = 0;
            while (i < chars.Length)
            {
                if (!char.IsLetterOrDigit(chars[i]))
                {
                    i++;
                    continue;
                }

                var start = i;
                while (i < chars.Length && char.IsLetterOrDigit(chars[i]))
                {
                    i++;
                }

                // The inside is everything but the first and last character.
                var inner = i - start - 2;
                if (inner > 1)
                {
                    action(chars, start + 1, inner, word);
                }

                word++;
            }

            return new string(chars);
        }

        /// <summary>
        /// A number from 0 to max inclusive from the shared generator; callers hold RandomLock.
        /// </summary>
        private static int SharedRandomUpTo(int max)
        {
            return UMathUtils.Random.Next(0, max);
        }

        /// <summary>
        /// Fisher-Yates shuffle of count characters from start; upTo(max) gives a number from 0
        /// to max inclusive.
        /// </summary>
        private static void Shuffle(char[] chars, int start, int count, Func<int, int> upTo)
        {
            for (var i = count - 1; i > 0; i--)
            {
                var j = upTo(i);
                (chars[start + i], chars[start + j]) = (chars[start + j], chars[start + i]);
            }
        }

        private static void Rotate(char[] chars, int start, int count, int shift)
        {
            if (count <= 1)
            {
                return;
            }

            shift %= count;
            if (shift < 0)
            {
                shift += count;
            }

            if (shift == 0)
            {
                return;
            }

            var copy = new char[count];
            Array.Copy(chars, start, copy, 0, count);
            for (var k = 0; k < count; k++)
            {
                chars[start + k] = copy[(k + shift) % count];
            }
        }

        #endregion

        #region Wildcards

        /// <summary>
        /// Tests str against a wildcard pattern where '*' matches any run of characters (also none)
        /// and '?' exactly one. The whole string has to match.
        /// </summary>
        public static bool StrWild(this string str, string wildcard, bool ignoreCase)
        {
            str ??= Empty;
            wildcard ??= Empty;

            int s = 0, p = 0, starP = -1, starS = 0;
            while (s < str.Length)
            {
                if (p < wildcard.Length && wildcard[p] == '*')
                {
                    starP = p++;
                    starS = s;
                }
                else if (p < wildcard.Length && (wildcard[p] == '?' || SameChar(wildcard[p], str[s], ignoreCase)))
                {
                    p++;
                    s++;
                }
                else if (starP >= 0)
                {
                    // Let the last '*' take one more character and retry.
                    p = starP + 1;
                    s = ++starS;
                }
                else
                {
                    return false;
                }
            }

            while (p < wildcard.Length && wildcard[p] == '*')
            {
                p++;
            }

            return p == wildcard.Length;
        }

        /// <summary>
        /// True if str matches any of the wildcard patterns.
        /// </summary>
        public static bool StrWild(this string str, bool ignoreCase, IEnumerable<string> wildcards)
        {
            if (wildcards == null)
            {
                return false;
            }

            foreach (var wildcard in wildcards)
            {
                if (StrWild(str, wildcard, ignoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool SameChar(char a, char b, bool ignoreCase)
        {
            return a == b || (ignoreCase && char.ToUpperInvariant(a) == char.ToUpperInvariant(b));
        }

        #endregion
    }
}

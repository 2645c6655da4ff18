/*
 * Provides string helpers for the scripting engine: backward scans for positions where no needle
 * starts, substring tests limited to a window, tokenizers and splitters that return UAv lists of
 * USv values, insertion of a delimiter every n characters, counted replacement, tag stripping with
 * an allow-list, and edit distance. Most families are overload ladders: each short form fills in
 * defaults and forwards to a six-argument form that takes startIndex, length, ignoreCase and
 * useLength, and useLength is true only in the forms that receive a length. Char and UAv needles
 * are turned into strings before they reach the string form, and ContainsAny is built on Contains.
 * The scan window comes from UMathUtils.OffsetCalc, whose IsValid, Start and Length bound the
 * loops. StripTags is a character state machine whose state the caller can carry across calls
 * through a ref parameter; no other state is shared between calls.
 */
using Sputnik.LEngine;
using Sputnik.LString;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sputnik.LUtils
{
    public static partial class UStringUtils
    {

        /// <summary>
        /// Char-needle forms treat each char as a one-character needle; the forms without a length
        /// pass 0 with useLength false, so the window length is not taken from the caller.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, char[] needle, int startIndex)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }
        public static int LastIndexNotOfAny(string haystack, char[] needle, int startIndex, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static int LastIndexNotOfAny(string haystack, char[] needle, int startIndex, int length)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }
        public static int LastIndexNotOfAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        /// <summary>
        /// Each char becomes its own string so that the string-array form does the search; an empty
        /// char array becomes an empty list, which that form answers with -1.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            string[] arr = new string[needle.Length];
            for (int i = 0; i < needle.Length; i++)
            {
                arr[i] = needle[i].ToString();
            }
            return LastIndexNotOfAny(haystack, arr, startIndex, length, ignoreCase, useLength);
        }



        /// <summary>
        /// Forms without startIndex begin at 0; as above, only the forms with a length set
        /// useLength.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, string[] needle)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, false, false);
        }
        public static int LastIndexNotOfAny(string haystack, string[] needle, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static int LastIndexNotOfAny(string haystack, string[] needle, int startIndex)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }
        public static int LastIndexNotOfAny(string haystack, string[] needle, int startIndex, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static int LastIndexNotOfAny(string haystack, string[] needle, int startIndex, int length)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }
        public static int LastIndexNotOfAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        /// <summary>
        /// The last position of the window where none of the needles begins. Empty needles are
        /// left out; an empty needle list gives -1.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            // Null and empty needles are filtered out first, so {"", "x"} searches for "x" alone.
            string[] checks = needle.Where(n => !string.IsNullOrEmpty(n)).ToArray();
            if (checks.Length == 0) return -1;
            // With an empty haystack the result is 0 as soon as one real needle exists, before any
            // window is computed.
            if (string.IsNullOrEmpty(haystack)) return 0;

            // A window that OffsetCalc marks invalid yields -1 instead of an exception.
            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;

            int last = -1;
            // The loop stops at the end of haystack or after elem.Length positions, whichever
            // comes first, so a window running past the string is cut short.
            for (int i = elem.Start, j = 0; i < haystack.Length && j < elem.Length; i++, j++)
            {
                // last is overwritten at every qualifying position, so the forward scan keeps the
                // rightmost one; e.g. for haystack "aab" and needles {"a"} over the whole string,
                // positions 0 and 1 begin "a" and position 2 does not, so 2 is returned.
                if (!checks.Any(n => NeedleAt(haystack, n, i, ignoreCase))) last = i;
            }
            return last;
        }

        /// <summary>
        /// UAv-needle forms, with the same defaults as the other ladders.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, UAv needle)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, false, false);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, int startIndex)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, int startIndex, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, int startIndex, int length)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        public static int LastIndexNotOfAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            // The search sees needle only through its ValuesAsString.
            return LastIndexNotOfAny(haystack, needle.ValuesAsString, startIndex, length, ignoreCase, useLength);
        }



        /// <summary>
        /// Contains ladder; the defaults are start 0, no length and a case-sensitive comparison.
        /// </summary>
        public static bool Contains(string haystack, string needle)
        {
            return Contains(haystack, needle, 0, 0, false, false);
        }
        public static bool Contains(string haystack, string needle, bool ignoreCase)
        {
            return Contains(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static bool Contains(string haystack, string needle, int startIndex)
        {
            return Contains(haystack, needle, startIndex, 0, false, false);
        }
        public static bool Contains(string haystack, string needle, int startIndex, bool ignoreCase)
        {
            return Contains(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static bool Contains(string haystack, string needle, int startIndex, int length)
        {
            return Contains(haystack, needle, startIndex, length, false, true);
        }
        public static bool Contains(string haystack, string needle, int startIndex, int length, bool ignoreCase)
        {
            return Contains(haystack, needle, startIndex, length, ignoreCase, true);
        }
        /// <summary>
        /// Tries each start position in the window and compares the whole needle from there; only
        /// start positions are limited by the window, so a match may run past the window's end as
        /// long as it stays inside haystack.
        /// </summary>
        public static bool Contains(string haystack, string needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            // An empty needle counts as found even in a null or empty haystack, because this check
            // comes first.
            if (string.IsNullOrEmpty(needle)) return true;
            // A null or empty haystack holds no non-empty needle.
            if (string.IsNullOrEmpty(haystack)) return false;
            
            var offsetElem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!offsetElem.IsValid) return false;
            var hsLen = haystack.Length;
            var ndLen = needle.Length;
            // i counts positions tried and hsIdx is the haystack position; both advance together,
            // and either bound ends the scan.
            for (int i = 0, hsIdx = offsetElem.Start; hsIdx < hsLen && i < offsetElem.Length; hsIdx++, i++)
            {
                var numMatch = 0;
                // numMatch can reach ndLen only if every needle character matched, since each j
                // adds at most one.
                for (var j = 0; j < ndLen; j++)
                {
                    var posToCheck = hsIdx + j;
                    // A needle that would run past the end of haystack stops early with numMatch
                    // below ndLen, so a partial match at the tail never counts: "abc" does not
                    // contain "cd".
                    if (posToCheck >= hsLen) break;
                    // Case folding applies char.ToLower to single characters on both sides, so it
                    // follows the current culture one character at a time.
                    var hsChar = ignoreCase ? char.ToLower(haystack[posToCheck]) : haystack[posToCheck];
                    var ndChar = ignoreCase ? char.ToLower(needle[j]) : needle[j];
                    if (hsChar == ndChar) ++numMatch;
                }
                // Example: haystack "xAbc", needle "ab", ignoreCase true; at position 1, 'a'
                // equals 'a' and 'b' equals 'b', so numMatch is 2, equals ndLen, and true is
                // returned.
                if (numMatch == ndLen) return true;
            }

            return false;
        }

        /// <summary>
        /// ContainsAny with char needles, with the same defaults as Contains.
        /// </summary>
        public static bool ContainsAny(string haystack, char[] needle)
        {
            return ContainsAny(haystack, needle, 0, 0, false, false);
        }
        public static bool ContainsAny(string haystack, char[] needle, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, char[] needle, int startIndex)
        {
            return ContainsAny(haystack, needle, startIndex, 0, false, false);
        }
        public static bool ContainsAny(string haystack, char[] needle, int startIndex, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, char[] needle, int startIndex, int length)
        {
            return ContainsAny(haystack, needle, startIndex, length, false, true);
        }
        public static bool ContainsAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        public static bool ContainsAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            var arr = new string[needle.Length];
            for (var i = 0; i < needle.Length; i++)
            {
                // Each char is turned into a one-character string with the invariant culture
                // before the string-array form runs.
                arr[i] = needle[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return ContainsAny(haystack, arr, startIndex, length, ignoreCase, useLength);
        }

        /// <summary>
        /// String-array ContainsAny ladder, with the same defaults.
        /// </summary>
        public static bool ContainsAny(string haystack, string[] needle)
        {
            return ContainsAny(haystack, needle, 0, 0, false, false);
        }
        public static bool ContainsAny(string haystack, string[] needle, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, string[] needle, int startIndex)
        {
            return ContainsAny(haystack, needle, startIndex, 0, false, false);
        }
        public static bool ContainsAny(string haystack, string[] needle, int startIndex, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, string[] needle, int startIndex, int length)
        {
            return ContainsAny(haystack, needle, startIndex, length, false, true);
        }
        public static bool ContainsAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        public static bool ContainsAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            // Needles are tried in order and the first hit returns true; an empty needle array
            // gives false, while any empty or null element gives true because Contains counts it
            // as found.
            foreach (var st in needle)
            {
                if (Contains(haystack, st, startIndex, length, ignoreCase, useLength)) return true;
            }
            return false;
        }


        /// <summary>
        /// UAv ladder, forwarding the ValuesAsString of needle.
        /// </summary>
        public static bool ContainsAny(string haystack, UAv needle)
        {
            return ContainsAny(haystack, needle, 0, 0, false, false);
        }
        public static bool ContainsAny(string haystack, UAv needle, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, UAv needle, int startIndex)
        {
            return ContainsAny(haystack, needle, startIndex, 0, false, false);
        }
        public static bool ContainsAny(string haystack, UAv needle, int startIndex, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }
        public static bool ContainsAny(string haystack, UAv needle, int startIndex, int length)
        {
            return ContainsAny(haystack, needle, startIndex, length, false, true);
        }
        public static bool ContainsAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase)
        {
            return ContainsAny(haystack, needle, startIndex, length, ignoreCase, true);
        }
        public static bool ContainsAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase, bool useLength)
        {
            return ContainsAny(haystack, needle.ValuesAsString, startIndex, length, ignoreCase, useLength);
        }



        /// <summary>
        /// Tokenize the string.
        /// 
        /// Separators are dropped, spacers are kept as tokens of their own.
        /// 
        /// Example:
        /// Lets use 5415675 like string and : like separator, and = like spacer.
        /// UStringUtils.Split("5415675", new UAv(":"), new UAv("=")) is equal to ["5415675"]
        /// </summary>
        public static UAv Split(string src, UAv separators, UAv spacers)
        {
            return Split(src, separators, spacers, false);
        }

        /// <summary>
        /// keepNulls controls empty tokens: when true, an empty token between two adjacent
        /// separators or spacers is kept as an empty value instead of being dropped.
        /// </summary>
        public static UAv Split(string src, UAv separators, UAv spacers, bool keepNulls)
        {
            var ret = new UAv();
            if (string.IsNullOrEmpty(src))
            {
                // With keepNulls an empty or null src gives a list holding one empty value;
                // without it, an empty list.
                if (keepNulls)
                {
                    ret.Push(new USv(Empty, true));
                }
                return ret;
            }

            // Separator and spacer texts are the values of the two UAv collections, each converted
            // with ToString.
            var separatorTexts = separators.GetHash().Select(c => c.Value.ToString()).ToArray();
            var spacerTexts = spacers.GetHash().Select(c => c.Value.ToString()).ToArray();

            using (var sb = new UStringBuilder())
            {
                for (var i = 0; i < src.Length; i++)
                {
                    var c = src[i];
                    // Check if it's separator
                    var bAppendToken = true;
                    // Separators are tried in list order and the first one that starts at i wins;
                    // with ":" listed before "::", the input "a::b" is split at each colon, and
                    // with "::" first it is split once.
                    foreach (var st in separatorTexts)
                    {
                        if (string.IsNullOrEmpty(st)) continue;
                        if (StartsWith(src, st, i))
                        {
                            var data = sb.ToString();
                            sb.Clear();
                            if (!string.IsNullOrEmpty(data))
                            {
                                ret.Push(new USv(data, true));
                            }
                            else if (keepNulls)
                            {
                                // With separator ":" and keepNulls, "a::b" gives "a", "", "b": at
                                // the second colon the buffer is empty, so an empty value is
                                // pushed here.
                                ret.Push(new USv(Empty, true));
                            }
                            // Moves i to the separator's last character, so the loop's i++ lands
                            // on the first character after it.
                            i += st.Length - 1;
                            bAppendToken = false;
                            // bAppendToken false keeps the current character out of the token
                            // buffer; c was read before i moved, so it is the separator's first
                            // character.
                            break;
                        }
                    }
                    // Spacers end the current token the way separators do, but are then pushed as
                    // a token of their own; e.g. "a=b" with spacer "=" gives "a", "=", "b".
                    foreach (var st2 in spacerTexts)
                    {
                        if (string.IsNullOrEmpty(st2)) continue;
                        if (StartsWith(src, st2, i))
                        {
                            var data = sb.ToString();
                            sb.Clear();
                            if (!string.IsNullOrEmpty(data))
                            {
                                ret.Push(new USv(data, true));
                            }
                            else if (keepNulls)
                            {
                                ret.Push(new USv(Empty, true));
                            }
                            // The spacer text is pushed with the one-argument USv constructor,
                            // unlike the text tokens.
                            ret.Push(new USv(st2));
                            i += st2.Length - 1;
                            bAppendToken = false;
                            break;
                        }
                    }
                    if (bAppendToken)
                    {
                        sb.Append(c);
                    }

                }

                // Trailing text is pushed only if it is non-empty, so even with keepNulls "a:"
                // gives just "a" and no empty value after the last separator.
                var remain = sb.ToString();
                if (!string.IsNullOrEmpty(remain))
                {
                    ret.Push(new USv(remain, true));
                }

                return ret;
            }
        }

        /// <summary>
        /// Builds the pieces with the two-argument form, calls Concat with delim on each value, and
        /// returns that same list.
        /// </summary>
        public static UAv Split(this string text, int width, string delim)
        {
            var wres = Split(text, width);
            foreach (var v in wres.GetHash())
            {
                v.Value.Concat(delim);
            }
            return wres;
        }
        /// <summary>
        /// Cuts text into consecutive pieces of width characters, with a shorter last piece; e.g.
        /// "abcdefg" with width 3 gives "abc", "def", "g".
        /// </summary>
        public static UAv Split(this string text, int width)
        {
            UAv ret = new UAv();
            // A negative width becomes 0; the counters are at least 1 when they are compared, so
            // width 0 never triggers a cut and the whole text comes back as one piece.
            if (width < 0) width = 0;
            // Null or empty text gives an empty list.
            if (string.IsNullOrEmpty(text)) return ret;

            using (var sb = new UStringBuilder())
            {
                var cWdtTemp = 0;
                var cTemp = 0;
                foreach (var c in text)
                {
                    sb.Append(c);
                    ++cTemp;
                    ++cWdtTemp;
                    // cWdtTemp and cTemp are incremented and reset together, so a piece is emitted
                    // exactly when width characters have gathered.
                    if (cWdtTemp == width)
                    {
                        if (cTemp > 0)
                        {
                            ret.Push(new USv(sb.ToString()));
                            sb.Clear();
                            cTemp = 0;
                            cWdtTemp = 0;
                        }
                    }
                }

                // Check remain
                if (cTemp <= 0)
                {
                    return ret;
                }
                else
                {
                    // Reached when characters remain after the last cut, such as the "g" above, or
                    // the whole text when width is 0.
                    ret.Push(new USv(sb.ToString()));
                    sb.Clear();
                    return ret;
                }
            }
        }
        /// <summary>
        /// Splits on any of the delimiter strings through string.Split with
        /// StringSplitOptions.None, so empty entries are kept: "a,,b" on "," gives "a", "", "b".
        /// </summary>
        public static UAv Split(this string subject, UAv delims)
        {
            var ret = new UAv();
            var strDelims = new string[delims.Count];
            var index = 0;
            foreach (var x in delims.GetHash())
            {
                strDelims[index] = (string)x.Value;
                index++;
            }
            var strRet = subject.Split(strDelims, StringSplitOptions.None);
            foreach (var x in strRet)
            {
                ret.Push(new USv(x));
            }

            return ret;
        }
        /// <summary>
        /// With eachCharDelim, every character of delim is its own separator, so "-_" splits
        /// "a-b_c" into "a", "b", "c"; otherwise delim must match as a whole string. Empty entries
        /// are kept in both modes.
        /// </summary>
        public static UAv Split(string subject, string delim, bool eachCharDelim = false)
        {
            var ret = new UAv();
            if (eachCharDelim)
            {
                // An empty delim gives an empty char array, and string.Split then splits on
                // whitespace.
                var chars = delim.ToCharArray();
                var strRet = subject.Split(chars);
                foreach (var x in strRet)
                {
                    ret.Push(new USv(x));
                }
            }
            else
            {
                var strDelims = new[] { delim };
                var strRet = subject.Split(strDelims, StringSplitOptions.None);
                foreach (var x in strRet)
                {
                    ret.Push(new USv(x));
                }
            }
            return ret;
        }
        /// <summary>
        /// Wraps string.Split on chars; empty entries are kept, and an empty delims array splits on
        /// whitespace.
        /// </summary>
        public static UAv Split(string subject, char[] delims)
        {
            var ret = new UAv();
            var strRet = subject.Split(delims);
            foreach (var x in strRet)
            {
                ret.Push(new USv(x));
            }

            return ret;
        }
        /// <summary>
        /// Same as the char-array form, after the list is copied to an array.
        /// </summary>
        public static UAv Split(string subject, List<char> delims)
        {
            var ret = new UAv();
            var strRet = subject.Split(delims.ToArray());
            foreach (var x in strRet)
            {
                ret.Push(new USv(x));
            }

            return ret;
        }
        /// <summary>
        /// Splits on whole delimiter strings and keeps empty entries.
        /// </summary>
        public static UAv Split(string subject, string[] delims)
        {
            var ret = new UAv();
            var strRet = subject.Split(delims, StringSplitOptions.None);
            foreach (var x in strRet)
            {
                ret.Push(new USv(x));
            }

            return ret;
        }
        /// <summary>
        /// Same as the string-array form, after the list is copied to an array.
        /// </summary>
        public static UAv Split(string subject, List<string> delims)
        {
            var ret = new UAv();
            var strRet = subject.Split(delims.ToArray(), StringSplitOptions.None);
            foreach (var x in strRet)
            {
                ret.Push(new USv(x));
            }

            return ret;
        }
        public static UAv Split(string subject, URegexMatchPattern pattern)
        {
            // The URegexMatch built here is disposed when the split returns; the result list is
            // already complete by then.
            using (var rex = new URegexMatch(pattern))
            {
                return Split(subject, rex);
            }
        }
        public static UAv Split(this string subject, URegexMatch regex)
        {
            var ret = new UAv();
            // If Recompile reports failure, the result is an empty list.
            if (!regex.Recompile()) return ret;
            // When the current pattern text is empty, each character of subject becomes its own
            // piece and the regex split is not called.
            if (regex.CurrentRex == "")
            {
                foreach (var c in subject.ToCharArray()) ret.Push(new USv(c));
            }
            else
            {
                // Every piece that the regex split returns is pushed, in order.
                var splitted = regex.RegexObj.Split(subject);
                if (splitted.Length == 0) return ret;

                foreach (var spl in splitted)
                {
                    ret.Push(new USv(spl));
                }
            }

            return ret;
        }



        /// <summary>
        /// Appends end after every chunklen characters of src.
        /// If skipEnd is set, no end is appended after the last full chunk.
        /// Returns an empty string if chunklen is nonpositive or bigger than src's length.
        /// </summary>
        public static string ChunkSplit(this string src, string end, int chunklen)
        {
            return ChunkSplit(src, end, chunklen, false);
        }
        /// <summary>
        /// Walks src once and appends end after each run of chunklen characters; e.g. "abcdefg"
        /// with end "-" and chunklen 3 gives "abc-def-g", and "abcdef" gives "abc-def-", or
        /// "abc-def" with skipEnd. src and end are dereferenced, so neither may be null.
        /// </summary>
        public static string ChunkSplit(string src, string end, int chunklen, bool skipEnd)
        {
            if (chunklen <= 0) return Empty;

            var srclen = src.Length;
            var endlen = end.Length;

            // chunkcount is the number of full chunks and is used only to size the builder.
            var chunkcount = srclen / chunklen;
            if (srclen <= 0) return Empty;
            if (chunklen > srclen) return Empty;
            if (chunkcount > int.MaxValue - 1) return Empty;

            // result_len estimates the output size as (chunkcount + 1) * endlen + srclen + 1; for
            // "abcdefg", 3 and "-" that is 3 * 1 + 7 + 1 = 11. Each check before a step returns an
            // empty string when that step would overflow int.
            var result_len = chunkcount + 1;
            // An empty end skips the division, since no room for end is needed.
            var bres1 = endlen != 0 && result_len > (int.MaxValue / endlen);
            if (bres1) return Empty;
            result_len *= endlen;
            var bres2 = result_len > int.MaxValue - srclen - 1;
            if (bres2) return Empty;
            result_len += srclen + 1;

            // The estimate is only passed to the UStringBuilder constructor; the loop below does
            // not depend on it.
            using (var sb = new UStringBuilder(result_len))
            {
                var chunk = 0;
                var count = 0;
                for (var i = 0; i < src.Length; i++)
                {
                    var c = src[i];
                    ++count;
                    sb.Append(c);
                    ++chunk;
                    if (chunk == chunklen)
                    {
                        // count is the number of characters copied so far, so this is true only
                        // when the final full chunk reaches the end of src; a shorter tail never
                        // gets end, because chunk never reaches chunklen for it.
                        if (skipEnd && count >= src.Length) break;
                        sb.Append(end);
                        chunk = 0;
                    }
                }
                return sb.ToString();
            }
        }



        public static string Replace(string original, string pattern, string replacement)
        {
            return Replace(original, pattern, replacement, false, -1);
        }
        public static string Replace(string original, string pattern, string replacement, bool ignoreCase)
        {
            return Replace(original, pattern, replacement, ignoreCase, -1);
        }
        /// <summary>
        /// Replaces up to maxMatch occurrences, or all of them when maxMatch is negative. With
        /// ignoreCase the search runs on uppercased copies, but text is copied from original at the
        /// positions found there. An empty pattern matches nothing, so original is returned.
        /// </summary>
        public static string Replace(string original, string pattern, string replacement, bool ignoreCase, int maxMatch)
        {
            if (string.IsNullOrEmpty(pattern)) return original;
            var count = 0;
            int position0;
            int position1;
            // ReSharper disable once JoinDeclarationAndInitializer
            int bufferPos;
            var scan = bufferPos = 0;
            // With ignoreCase both strings are uppercased and searched ordinally; positions found
            // in upperString index into original, so the two must line up character for character.
            var upperString = ignoreCase ? original.ToUpper() : original;
            var upperPattern = ignoreCase ? pattern.ToUpper() : pattern;
            // Bounds the output size: there are at most original.Length / pattern.Length
            // non-overlapping matches, each adding replacement.Length - pattern.Length characters,
            // and a negative growth is clamped by Math.Max. For "aaaa", "a", "bbb" this is 4 * 2 =
            // 8, so the buffer holds 12 characters, exactly the size of the result.
            var bufferLength = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            var buffer = new char[original.Length + Math.Max(0, bufferLength)];
            // Each search starts at scan, just past the previous match, so matches never overlap:
            // in "aaa" the pattern "aa" is replaced once.
            while ((position1 = upperString.IndexOf(upperPattern, scan, StringComparison.Ordinal)) != -1)
            {
                // Copies the unmatched text between the previous match and this one from original,
                // so it keeps its case.
                for (position0 = scan; position0 < position1; ++position0)
                    buffer[bufferPos++] = original[position0];
                foreach (var t in replacement)
                    buffer[bufferPos++] = t;
                // Example: "Hello World" with "o" and "0" matches at 4 and 7, giving "Hell0 W0rld"
                // once the tail "rld" is copied below.
                scan = position1 + pattern.Length;
                ++count;
                // A negative maxMatch never stops the loop; otherwise the loop stops once count
                // reaches maxMatch.
                if (maxMatch < 0 || count < maxMatch) continue;
                break;
            }
            // scan stays 0 only when nothing matched, since any match moves it past a non-empty
            // pattern; in that case the original instance is returned.
            if (scan == 0)
                return original;
            for (position0 = scan; position0 < original.Length; ++position0)
                buffer[bufferPos++] = original[position0];
            return new string(buffer, 0, bufferPos);
        }




        /// <summary>
        /// Strips every tag, since there is no allow-list, starting outside any tag.
        /// </summary>
        public static string StripTags(this string str)
        {
            return StripTags(str, null);
        }
        /// <summary>
        /// Starts the state machine at 0, outside any tag, and discards the final state.
        /// </summary>
        public static string StripTags(string str, string allowableTags)
        {
            var state = 0;
            return StripTags(str, allowableTags, ref state);
        }
        /// <summary>
        /// Removes markup with a per-character state machine: state 0 copies text to buf, state 1
        /// is inside a tag, state 2 is inside a "&lt;?" block, state 3 is inside a "&lt;!"
        /// declaration and state 4 is inside a "&lt;!--" comment. The final state is written back
        /// through state, so a document can be processed in pieces. Example:
        /// "a&lt;b&gt;x&lt;/b&gt;&lt;i&gt;y&lt;/i&gt;" with allowableTags "&lt;b&gt;" gives
        /// "a&lt;b&gt;x&lt;/b&gt;y".
        /// </summary>
        public static string StripTags(this string str, string allowableTags, ref int state)
        {
            // A null str returns an empty string and leaves state untouched.
            if (str == null) return Empty;
            // brackets counts open parentheses inside a "<?" block, depth counts '<' nested inside
            // a tag, and lastChar remembers the last structural character or the open quote.
            var brackets = 0;
            var pos = 0;
            var depth = 0;
            var lastChar = '\0';
            var posMax = str.Length;

            var buf = new StringBuilder();
            var allowTemp = new StringBuilder();
            // Lowercasing the allow-list, together with lowercasing each collected tag, makes the
            // match case-insensitive.
            if (allowableTags != null)
                allowableTags = allowableTags.ToLower();

            while (pos < posMax)
            {
                var ch = str[pos];
                var handled = true;
                switch (ch)
                {
                    case '<':
                        // A '<' followed by whitespace does not start a tag and is handled as
                        // ordinary text.
                        if ((pos + 1) < posMax && char.IsWhiteSpace(str[pos + 1]))
                        {
                            handled = false;
                            break;
                        }
                        // Outside a tag this opens one and starts collecting its text; inside a
                        // tag it only raises depth; in states 2 to 4 it is dropped.
                        switch (state)
                        {
                            case 0:
                                lastChar = '<';
                                state = 1;
                                if (allowableTags != null)
                                {
                                    allowTemp.Length = 0;
                                    allowTemp.Append(ch);
                                }
                                break;
                            case 1: ++depth; break;
                        }
                        break;
                    case '(':
                        switch (state)
                        {
                            // Inside "<?" blocks parentheses are counted unless a quote is open,
                            // so a '>' inside a bracketed expression does not end the block.
                            case 2:
                                if (lastChar == '"' || lastChar == '\'') break;
                                lastChar = '(';
                                ++brackets;
                                break;
                            case 1:
                                if (allowableTags != null) allowTemp.Append(ch);
                                break;
                            case 0:
                                buf.Append(ch);
                                break;
                        }
                        break;
                    case ')':
                        switch (state)
                        {
                            case 2:
                                if (lastChar == '"' || lastChar == '\'') break;
                                lastChar = ')';
                                --brackets;
                                break;
                            case 1:
                                if (allowableTags != null) allowTemp.Append(ch);
                                break;
                            case 0:
                                buf.Append(ch);
                                break;
                        }
                        break;
                    case '>':
                        // A '>' that closes a nested '<' only lowers depth, in any state.
                        if (depth > 0) { --depth; break; }
                        switch (state)
                        {
                            case 1:
                                lastChar = '>';
                                state = 0;
                                // The complete tag text in allowTemp is copied to the output only
                                // if its normalized form appears in allowableTags.
                                if (allowableTags != null)
                                {
                                    allowTemp.Append(ch);
                                    var tag = new StringBuilder();
                                    var okTag = false;
                                    var tagState = 0;
                                    // Normalizes the collected tag to "<name>": it is lowercased,
                                    // a leading '/' and a '/' just before '>' are dropped, and it
                                    // is cut at the first whitespace after the name or at '>'.
                                    // "</B>", "<b class=x>" and "<b/>" all give "<b>".
                                    int len2 = allowTemp.Length, i2 = 0;
                                    for ( ; i2 < len2; i2++)
                                    {
                                        var c = char.ToLower(allowTemp[i2]);
                                        switch (c)
                                        {
                                            case '<':
                                                tag.Append(c);
                                                break;
                                            case '>':
                                                okTag = true;
                                                break;
                                            default:
                                                if (!char.IsWhiteSpace(c))
                                                {
                                                    if (tagState == 0)
                                                    {
                                                        tagState = 1;
                                                        if (c != '/') tag.Append(c);
                                                    }
                                                    else if (c != '/' || i2 + 1 >= len2 || allowTemp[i2 + 1] != '>')
                                                    {
                                                        tag.Append(c);
                                                    }
                                                }
                                                else if (tagState == 1)
                                                    okTag = true;
                                                break;
                                        }
                                        if (okTag) break;
                                    }
                                    tag.Append('>');
                                    // This is an ordinal substring test on the allow-list, so
                                    // "<b><i>" admits both "<b>" and "<i>".
                                    if (allowableTags.IndexOf(tag.ToString(), StringComparison.Ordinal) >= 0)
                                        buf.Append(allowTemp);
                                    allowTemp.Length = 0;
                                }
                                break;
                            case 2:
                                // A "<?" block ends only at "?>" with no open parentheses and no
                                // open double quote.
                                if (brackets == 0 && lastChar != '"' && pos > 0 && '?' == str[pos - 1])
                                {
                                    state = 0;
                                    allowTemp.Length = 0;
                                }
                                break;
                            // A "<!" declaration ends at its first '>'.
                            case 3:
                                state = 0;
                                allowTemp.Length = 0;
                                break;
                            case 4:
                                // A comment ends only at "-->"; a lone '>' inside it is dropped.
                                if ((pos >= 2) && ('-' == str[pos - 1] && '-' == str[pos - 2]))
                                {
                                    state = 0;
                                    allowTemp.Length = 0;
                                }
                                break;
                            default:
                                // In state 0 a stray '>' is kept as text.
                                buf.Append(ch);
                                break;
                        }
                        break;
                    case '"':
                    case '\'':
                        // Inside "<?" blocks, unescaped quotes open and close strings through
                        // lastChar, which the bracket and '>' handling check; outside tags quotes
                        // are text, and inside tags they are collected.
                        if (state == 2 && pos > 0 && '\\' != str[pos - 1])
                        {
                            if (lastChar == ch)
                            {
                                lastChar = '\0';
                            }
                            else if (lastChar != '\\')
                            {
                                lastChar = ch;
                            }
                        }
                        else if (state == 0)
                        {
                            buf.Append(ch);
                        }
                        else if (allowableTags != null && state == 1)
                        {
                            allowTemp.Append(ch);
                        }
                        break;

                    case '!':
                        // "<!" turns the tag that was just opened into a declaration.
                        if (state == 1 && (pos > 0 && '<' == str[pos - 1]))
                        {
                            state = 3;
                            lastChar = ch;
                        }
                        else if (state == 0)
                        {
                            buf.Append(ch); 
                        }
                        else if (allowableTags != null && state == 1)
                        {
                            allowTemp.Append(ch);
                        }
                        break;
                    case '-':
                        // At the second dash of "<!--" the declaration becomes a comment, so
                        // "x<!-- c -->y" gives "xy"; other dashes are ordinary characters.
                        if (state == 3 && pos >= 2 && '-' == str[pos - 1] && '!' == str[pos - 2])
                            state = 4;
                        else
                            handled = false;
                        break;
                    
                    case '?':
                    case 'E':
                    case 'e':
                    case 'l':
                        // "<?" switches to the processing-block state and resets the bracket
                        // count.
                        if (ch == '?' && state == 1 && pos > 0 && str[pos - 1] == '<')
                        {
                            brackets = 0; state = 2;
                        }
                        else if (ch != 'l' && state == 3 && pos > 6 && char.ToLower(str[pos - 1]) == 'p' &&
                            char.ToLower(str[pos - 2]) == 'y' && char.ToLower(str[pos - 3]) == 't' &&
                            char.ToLower(str[pos - 4]) == 'c' && char.ToLower(str[pos - 5]) == 'o' && char.ToLower(str[pos - 6]) == 'd')
                        {
                            // A case-insensitive "<!DOCTYPE" returns to the tag state at its 'e',
                            // so it ends at the next '>' like a tag.
                            state = 1;
                        }
                        else if (state == 2 && pos > 2 && str[pos - 1] == 'm' && str[pos - 2] == 'x')
                        {
                            // "<?xml" is treated as an ordinary tag from its 'l' on, so quotes and
                            // parentheses inside it are no longer tracked.
                            state = 1;
                        }
                        else
                        {
                            handled = false;
                        }
                        break;

                    default:
                        handled = false;
                        break;
                }
                if (!handled)
                {
                    // Unhandled characters are text in state 0; in state 1 they are gathered into
                    // allowTemp only when an allow-list exists, and in every other case they are
                    // dropped.
                    if (state == 0)
                    {
                        buf.Append(ch);
                    }
                    else if (allowableTags != null && state == 1)
                    {
                        allowTemp.Append(ch);
                    }
                }
                ++pos;
            }
            return buf.ToString();
        }


        /// <summary>
        /// Edit distance with unit costs; "kitten" to "sitting" gives 3.
        /// </summary>
        public static int Levenshtein(this string src, string dst)
        {
            return Levenshtein(src, dst, 1, 1, 1);
        }
        /// <summary>
        /// mx[i, j] is the cheapest cost of turning the first i characters of src into the first j
        /// characters of dst with the given costs.
        /// </summary>
        public static int Levenshtein(this string src, string dst, int insertCost, int replaceCost, int deleteCost)
        {
            // A null string counts as empty.
            if (src == null) src = Empty;
            if (dst == null) dst = Empty;
            
            var lenSrc = src.Length;
            var lenDst = dst.Length;
            // Strings longer than 255 characters are refused with -1, which keeps the matrix at
            // most 256 by 256.
            if (lenSrc > 255 || lenDst > 255) return -1;

            var mx = new int[lenSrc + 1, lenDst + 1];
            // matrix[srcIndex, dstIndex]
            if (lenSrc == 0) return lenDst * insertCost;
            // An empty dst means deleting every src character, so "ab" with deleteCost 2 costs 4;
            // the empty-src case above likewise costs one insertion per dst character.
            if (lenDst == 0) return lenSrc * deleteCost;
            // The first column and first row are the costs of deleting i characters, or inserting
            // j characters, starting from nothing.
            for (var i = 0; i <= lenSrc; i++)
            {
                mx[i, 0] = i * deleteCost;
            }
            for (var j = 0; j <= lenDst; j++)
            {
                mx[0, j] = j * insertCost;
            }

            for (var i = 1; i <= lenSrc; i++)
            {
                var ch1 = src[i - 1];
                for (var j = 1; j <= lenDst; j++)
                {
                    var ch2 = dst[j - 1];
                    // Each cell takes the cheapest of deleting src[i-1], inserting dst[j-1] or
                    // replacing one with the other, which is free when they are equal; for "ab" to
                    // "b" with unit costs, mx[1,1] = 1 and mx[2,1] = min(2, 3, mx[1,0] + 0) = 1.
                    mx[i, j] = Math.Min(Math.Min(mx[i - 1, j] + deleteCost, mx[i, j - 1] + insertCost), mx[i - 1, j - 1] + (ch1 == ch2 ? 0 : replaceCost));
                }
            }
            // The bottom-right cell covers both whole strings.
            return mx[lenSrc, lenDst];
        }


    }
}

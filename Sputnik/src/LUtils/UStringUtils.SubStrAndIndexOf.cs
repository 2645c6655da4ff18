/*
 * Provides position-based string helpers for a partial static utility class: cutting or replacing
 * a range, counting and locating substrings, testing prefixes and suffixes, and joining repeated
 * pieces with a separator. It also hands translation and regex work to UTr, URegexMatch and
 * URegexReplace. Most cut and search routines resolve their start and optional length through
 * UMathUtils.OffsetCalc, and return Empty, -1 or false when it reports the range invalid. The many
 * short overloads only fill in defaults and forward to one full overload per family. The char[]
 * and UAv needle forms turn their needles into a string array first, and script-function
 * replacements run on a fresh stack taken from the caller's UStack.
 */
using Sputnik.UParser.LSpk;
using System;
using System.Collections.Generic;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Math = System.Math;

namespace Sputnik.LUtils
{
    public static partial class UStringUtils
    {
        #region Mid
        /// <summary>
        /// Takes an inclusive start and end rather than SubStr's start and length, and hands the
        /// range to the script-function form of SubStr, so replacementFunc is called on that range.
        /// Both positions pass through ULua.PosRelatSpk against the string length before they are
        /// clamped.
        /// </summary>
        public static string Mid(string str, int start, bool useEnd, int end, IUFunction replacementFunc, UStack stack)
        {
            var len = str.Length;
            start = ULua.PosRelatSpk(start, len);
            end = ULua.PosRelatSpk(end, len);

            // Clamping keeps start from going below zero and end from passing the length. If start
            // still lies past end, Empty comes back without the function being called.
            if (start < 0) start = 0;
            if (end > len) end = len;

            if (start > end) return Empty;

            // The end is inclusive, so start 1 and end 3 give a length of 3, covering characters
            // 1, 2 and 3. useEnd is passed on as SubStr's useLength flag.
            var templen = end - start + 1;

            return SubStr(str, start, useEnd, templen, replacementFunc, stack);
        }
        #endregion

        #region SubStr
        /// <summary>
        /// Each of these five overloads fills in defaults and forwards to the six-argument form. An
        /// empty replacement is passed when none is wanted, and it is ignored because
        /// useReplacement is then false.
        /// </summary>
        public static string SubStr(string source, int start)
        {
            return SubStr(source, start, false, 0, false, "");
        }

        public static string SubStr(string source, int start, string replacement)
        {
            return SubStr(source, start, false, 0, true, replacement);
        }

        public static string SubStr(string source, int start, int length)
        {
            return SubStr(source, start, true, length, false, "");
        }

        public static string SubStr(string source, int start, bool useLength, int length)
        {
            return SubStr(source, start, useLength, length, false, "");
        }

        public static string SubStr(string source, int start, int length, string replacement)
        {
            return SubStr(source, start, true, length, true, replacement);
        }

        /// <summary>
        /// Resolves start and optional length with OffsetCalc, then either cuts that range out or,
        /// with useReplacement, removes it and inserts replacement at the same start. For example,
        /// if the range resolves to start 1 and length 3, "hello" gives "ell" without replacement
        /// and "hXo" with replacement "X".
        /// </summary>
        public static string SubStr(string source, int start, bool useLength, int length, bool useReplacement,
            string replacement)
        {
            var elem = UMathUtils.OffsetCalc(source.Length, start, useLength, length);
            // An invalid range gives Empty in both modes, so a replacement request with an
            // out-of-range start returns Empty rather than the unchanged source.
            if (!elem.IsValid) return Empty;

            var elem_start = elem.Start;
            var elem_length = elem.Length;

            if (!useReplacement) return source.Substring(elem_start, elem_length);

            return source.Remove(elem_start, elem_length).Insert(elem_start, replacement);
        }

        /// <summary>
        /// Uses the same range handling, but the text put in place of the range comes from
        /// replacementFunc, which receives the cut-out text as its only argument.
        /// </summary>
        public static string SubStr(string source, int start, bool useLength, int length,
            Func<LEngine.USv[], LEngine.USv> replacementFunc)
        {
            var elem = UMathUtils.OffsetCalc(source.Length, start, useLength, length);
            if (!elem.IsValid) return Empty;

            var elem_start = elem.Start;
            var elem_length = elem.Length;

            var sub = source.Substring(elem_start, elem_length);

            // The callback sees a one-element array holding the substring, and its result replaces
            // that same range.
            var args = new List<LEngine.USv> { new LEngine.USv(sub, true) };

            var retVal = replacementFunc(args.ToArray());
            args.Clear();

            // The returned USv is turned into text by an explicit string cast, then inserted where
            // the removed range was.
            var rval = source.Remove(elem_start, elem_length).Insert(elem_start, (string)retVal);

            return rval;
        }

        /// <summary>
        /// Runs a script function as the replacement: the cut-out text is its single argument, and
        /// its return value takes that text's place in the source.
        /// </summary>
        public static string SubStr(string source, int start, bool useLength, int length, IUFunction replacementFunc,
            UStack stack)
        {
            var elem = UMathUtils.OffsetCalc(source.Length, start, useLength, length);
            if (!elem.IsValid) return Empty;

            var elem_start = elem.Start;
            var elem_length = elem.Length;

            var sub = source.Substring(elem_start, elem_length);
            // The call runs on a new stack obtained from the caller's engine. The using block
            // disposes that stack only after the return value has been read and the result built.
            using (var ustack = stack.Spk.NewStack())
            {
                // First of all, set up our arguments.
                var args = new USpkComputableList();
                {
                    args.Add(new USpkSvLink(new LEngine.USv(sub, true)));
                }

                // The return slot is reset before the call and read only after it, so the value
                // taken by GetRetVar belongs to this call.
                ustack.ResetRetVar();

                var spk = ustack.Spk;
                // The new stack is passed in both stack positions of CallFunction.
                spk.CallFunction(replacementFunc, args, ustack, ustack);

                args.Clear();

                var retVal = ustack.GetRetVar();

                // As in the other replacement forms, the range is removed and the converted return
                // value is inserted at the same start.
                var rval = source.Remove(elem_start, elem_length).Insert(elem_start, (string)retVal);

                return rval;
            }
        }
        #endregion

        #region SubStrCount
        /// <summary>
        /// Each shorter overload fills in the case, start and length defaults and forwards to the
        /// six-argument form.
        /// </summary>
        public static int SubStrCount(string source, string substring)
        {
            return SubStrCount(source, substring, false, 0, false, 0);
        }

        public static int SubStrCount(string source, string substring, bool ignoreCase)
        {
            return SubStrCount(source, substring, ignoreCase, 0, false, 0);
        }

        public static int SubStrCount(string source, string substring, bool ignoreCase, int start)
        {
            return SubStrCount(source, substring, ignoreCase, start, false, 0);
        }

        public static int SubStrCount(string source, string substring, bool ignoreCase, int start, int length)
        {
            return SubStrCount(source, substring, ignoreCase, start, true, length);
        }

        /// <summary>
        /// Counts non-overlapping occurrences of substring inside the window chosen by start and
        /// length.
        /// </summary>
        public static int SubStrCount(string source, string substring, bool ignoreCase, int start, bool useLength,
            int length)
        {
            // The source is first narrowed to the window with SubStr, so the search positions
            // below are relative to that window. An invalid window turns source into Empty, which
            // makes IndexOf return -1 and the count 0.
            source = SubStr(source, start, useLength, length);
            // An empty substring counts as 0. Without this check IndexOf would keep returning 0,
            // because the resume position i + 0 never moves, and the loop would not end.
            if (string.IsNullOrEmpty(substring)) return 0;
            var c = 0;
            var i = IndexOf(source, substring, 0, ignoreCase);
            while (i != -1)
            {
                // The next search resumes just past the match, so overlapping occurrences are not
                // counted. For example, "aaaa" with "aa" finds 0, then 2, then -1, giving a count
                // of 2.
                i = IndexOf(source, substring, i + substring.Length, ignoreCase);
                c++;
            }

            return c;
        }
        #endregion

        #region Tr

        /// <summary>
        /// Builds a UTr from the pattern text, gives it the stack, recompiles it and translates
        /// str. changed carries whatever DoTranslation reports through its out parameter, and the
        /// translator is disposed when the using block ends.
        /// </summary>
        public static string Tr(string str, string tr, out int changed, UStack stack)
        {
            using (var xr = new UTr(tr))
            {
                // Stack is assigned before Recompile, the order every Tr overload here keeps.
                xr.Stack = stack;
                xr.Recompile();
                return xr.DoTranslation(str, out changed);
            }
        }

        /// <summary>
        /// Takes the same steps for a pattern already held as a UTrPattern.
        /// </summary>
        public static string Tr(string str, UTrPattern tr, out int changed, UStack stack)
        {
            using (var xr = new UTr(tr))
            {
                xr.Stack = stack;
                xr.Recompile();
                return xr.DoTranslation(str, out changed);
            }
        }

        /// <summary>
        /// Takes the same steps, but the changed value from DoTranslation is discarded.
        /// </summary>
        public static string Tr(string str, string tr, UStack stack)
        {
            using (var xr = new UTr(tr))
            {
                xr.Stack = stack;
                xr.Recompile();
                return xr.DoTranslation(str, out _);
            }
        }

        /// <summary>
        /// Uses a UTrPattern and discards the changed value, otherwise taking the same steps as the
        /// overloads above.
        /// </summary>
        public static string Tr(string str, UTrPattern tr, UStack stack)
        {
            using (var xr = new UTr(tr))
            {
                xr.Stack = stack;
                xr.Recompile();
                return xr.DoTranslation(str, out _);
            }
        }



        #endregion

        #region RegexMatch

        /// <summary>
        /// Compiles pattern and fills a new UAv with the match of text. A pattern that fails to
        /// recompile and a text that does not match both give a new, empty UAv.
        /// </summary>
        public static UAv RegexMatch(string text, string pattern, UStack stack)
        {
            using (var xre = new URegexMatch(pattern))
            {
                xre.Stack = stack;
                // A failed compile returns at once, before any array is filled or DoMatch is
                // tried.
                if (!xre.Recompile()) return new UAv();
                var arr = new UAv();

                // When DoMatch reports no match, the array it was writing into is disposed and a
                // fresh one is returned in its place.
                if (!xre.DoMatch(arr, text))
                {
                    arr.Dispose();
                    return new UAv();
                }

                return arr;
            }
        }

        /// <summary>
        /// Follows the same flow for a pattern already held as a URegexMatchPattern.
        /// </summary>
        public static UAv RegexMatch(string text, URegexMatchPattern pattern, UStack stack)
        {
            using (var xre = new URegexMatch(pattern))
            {
                xre.Stack = stack;
                if (!xre.Recompile()) return new UAv();
                var arr = new UAv();

                if (!xre.DoMatch(arr, text))
                {
                    arr.Dispose();
                    return new UAv();
                }

                return arr;
            }
        }
        #endregion

        #region RegexReplace
        /// <summary>
        /// Compiles the replace pattern and applies it to text. When Recompile fails the result is
        /// "", not the input text.
        /// </summary>
        public static string RegexReplace(string text, string pattern, UStack stack)
        {
            using (var xre = new URegexReplace(pattern))
            {
                xre.Stack = stack;
                return !xre.Recompile() ? "" : xre.DoReplace(text);
            }
        }

        /// <summary>
        /// Follows the same flow for a URegexReplacePattern; the result is "" if it fails to
        /// recompile.
        /// </summary>
        public static string RegexReplace(string text, URegexReplacePattern pattern, UStack stack)
        {
            using (var xre = new URegexReplace(pattern))
            {
                xre.Stack = stack;
                return !xre.Recompile() ? "" : xre.DoReplace(text);
            }
        }
        #endregion

        #region Is
        /// <summary>
        /// These overloads default to start 0 and a case-sensitive comparison.
        /// </summary>
        public static bool StartsWith(string haystack, string needle)
        {
            return StartsWith(haystack, needle, 0, false);
        }

        public static bool StartsWith(string haystack, string needle, int start)
        {
            return StartsWith(haystack, needle, start, false);
        }

        public static bool StartsWith(string haystack, string needle, bool ignoreCase)
        {
            return StartsWith(haystack, needle, 0, ignoreCase);
        }

        /// <summary>
        /// Compares needle with haystack character by character from the resolved start. An empty
        /// needle compares nothing and returns true, while a needle longer than what remains after
        /// the start returns false. For example, with "hello", start 1 and needle "el", the loop
        /// checks haystack positions 1 and 2 against needle positions 0 and 1.
        /// </summary>
        public static bool StartsWith(string haystack, string needle, int start, bool ignoreCase)
        {
            var elem = UMathUtils.OffsetCalc(haystack.Length, start);
            if (!elem.IsValid) return false;
            if (needle.Length > haystack.Length - elem.Start) return false;

            // The bound counts from the resolved elem.Start, the same index the loop starts at.
            var max = Math.Min(haystack.Length - elem.Start, needle.Length);
            max = max + elem.Start;

            int j;
            var i = elem.Start;

            for (j = 0; i < max; i++, j++)
                if (ignoreCase)
                {
                    // The case-insensitive path lowers both characters with UCharUtils.ToLower,
                    // whereas the IndexOf family below uses char.ToLower.
                    if (UCharUtils.ToLower(haystack[i]) != UCharUtils.ToLower(needle[j])) return false;
                }
                else
                {
                    if (haystack[i] != needle[j]) return false;
                }

            return true;
        }

        /// <summary>
        /// Defaults to a case-sensitive comparison.
        /// </summary>
        public static bool EndsWith(string haystack, string needle)
        {
            return EndsWith(haystack, needle, false);
        }

        /// <summary>
        /// Walks both strings backwards from their last characters. An empty needle returns true.
        /// For example, "report.txt" and ".TXT" with ignoreCase compare t/T, x/X, t/T and ./. in
        /// that order, and return true.
        /// </summary>
        public static bool EndsWith(string haystack, string needle, bool ignoreCase)
        {
            if (needle.Length > haystack.Length) return false;

            // After the length check above, this minimum always equals needle.Length, so every
            // needle character is compared.
            var max = Math.Min(haystack.Length, needle.Length); // number of iterations to go on.

            var h_i = haystack.Length - 1; // Haystack index
            var n_i = needle.Length - 1; // Needle index

            for (var i = 0; i < max; i++)
            {
                if (ignoreCase)
                {
                    if (UCharUtils.ToLower(haystack[h_i]) != UCharUtils.ToLower(needle[n_i])) return false;
                }
                else
                {
                    if (haystack[h_i] != needle[n_i]) return false;
                }

                h_i--;
                n_i--;
            }

            return true;
        }
        #endregion
        #region Pad
        /// <summary>
        /// Repeats toPad padCount times with padWith between the copies, and also after the last
        /// copy when addFinal is set. The size is worked out first: "ab", "," and 3 give (2+1)*3 =
        /// 9, less 1 without addFinal, producing "ab,ab,ab" of 8 characters; with addFinal the
        /// result is "ab,ab,ab," of 9.
        /// </summary>
        public static string PadSep(string toPad, string padWith, int padCount, bool addFinal = false)
        {
            // A zero or negative count returns Copy(toPad) rather than an empty string.
            if (padCount <= 0) return Copy(toPad);

            var addFinal_ = addFinal;
            var finalSize = toPad.Length + padWith.Length;
            finalSize *= padCount;
            if (!addFinal) finalSize -= padWith.Length;

            // A string of finalSize NUL characters is allocated and then filled through UCharPtr.
            // That same string is returned, so the loops must write exactly finalSize characters.
            var DualLanguageComponents = new string('\0', finalSize);
            using (var ucp = new UCharPtr(DualLanguageComponents))
            {
                var min = 0;
                for (var i = 0; i < padCount; i++)
                {
                    foreach (var c in toPad)
                    {
                        ucp[min] = (char)c;
                        min++;
                    }

                    // The separator is skipped only after the last copy, and only when addFinal is
                    // false.
                    if (!(addFinal_ || i + 1 < padCount)) continue;
                    foreach (var c in padWith)
                    {
                        ucp[min] = (char)c;
                        min++;
                    }
                }
            }

            return DualLanguageComponents;
        }

        /// <summary>
        /// Joins the elements of toPad with padWith between them, and after the last one too when
        /// addFinal is set; an empty array gives Empty. For "a" and "bc" with "-", the size is
        /// (1+1)+(2+1) = 5, less 1, which gives 4 characters: "a-bc".
        /// </summary>
        public static string PadSep(string[] toPad, string padWith, bool addFinal = false)
        {
            var padCount = toPad.Length;
            if (padCount == 0) return Empty;
            var addFinal_ = addFinal;
            // Each element counts its own length plus one separator; the trailing separator is
            // taken back on the next line when addFinal is false.
            var finalSize = toPad.Sum(x => x.Length + padWith.Length);
            if (!addFinal) finalSize -= padWith.Length;

            var DualLanguageComponents = new string('\0', finalSize);
            using (var ucp = new UCharPtr(DualLanguageComponents))
            {
                var lidx = 0;
                for (var i = 0; i < padCount; i++)
                {
                    var cur = toPad[i];
                    foreach (var c in cur)
                    {
                        ucp[lidx] = (char)c;
                        lidx++;
                    }

                    // Uses the same separator rule as the repeating form: the separator is left
                    // out only after the final element, and only without addFinal.
                    if (!(addFinal_ || i + 1 < padCount)) continue;
                    foreach (var c in padWith)
                    {
                        ucp[lidx] = (char)c;
                        lidx++;
                    }
                }
            }

            return DualLanguageComponents;
        }
        #endregion

        #region IndexOf
        /// <summary>
        /// Overloads without a length pass useLength as false; those with one pass true, so an
        /// explicit length of 0 is still applied as a length.
        /// </summary>
        public static int IndexOf(string haystack, string needle)
        {
            return IndexOf(haystack, needle, 0, 0, false, false);
        }

        public static int IndexOf(string haystack, string needle, bool ignoreCase)
        {
            return IndexOf(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexOf(string haystack, string needle, int startIndex)
        {
            return IndexOf(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexOf(string haystack, string needle, int startIndex, bool ignoreCase)
        {
            return IndexOf(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexOf(string haystack, string needle, int startIndex, int length)
        {
            return IndexOf(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexOf(string haystack, string needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexOf(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Runs a direct search, comparing the whole needle at each start position in the window
        /// and returning the first position where every character agrees. An empty needle returns 0
        /// before the haystack is checked, even if the haystack is empty too. An empty haystack
        /// with a non-empty needle returns -1.
        /// </summary>
        public static int IndexOf(
            string haystack, string needle,
            int startIndex, int length,
            bool ignoreCase, bool useLength
        )
        {
            if (string.IsNullOrEmpty(needle)) return 0;
            if (string.IsNullOrEmpty(haystack)) return -1;

            // Start and optional length are resolved against the haystack length, and an invalid
            // window gives -1.
            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;


            var hLen = haystack.Length;
            var nLen = needle.Length;

            var elem_len = elem.Length;
            int i, j, k;
            { //so we don't accidentally use these later by mistake
                char H, N;
                // i walks the haystack from elem.Start, and j counts the window positions tried;
                // the loop stops at elem.Length positions or at the end of the haystack. Only the
                // start position must lie in the window, and the comparison reads on up to the
                // haystack's end.
                for (j = 0, i = elem.Start; i < hLen && j < elem_len; i++, j++)
                {
                    var match = 0;
                    for (k = 0; k < nLen; k++)
                    {
                        var realI = i + k;
                        // A needle that runs past the end of the haystack stops short with match
                        // below nLen, so a partial match at the tail is never reported.
                        if (realI >= hLen) break;

                        H = ignoreCase ? char.ToLower(haystack[realI]) : haystack[realI];
                        N = ignoreCase ? char.ToLower(needle[k]) : needle[k];

                        if (H == N)
                        {
                            match++;
                        }
                    }

                    // match counts the agreeing characters at each offset, so only a full count of
                    // nLen means the whole needle agreed. For example, "abcabc" with "CA" and
                    // ignoreCase scores 0 at positions 0 and 1, then 2 at position 2, which is
                    // returned.
                    if (match == nLen) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// char-array form.
        /// </summary>
        public static int IndexOfAny(string haystack, char[] needle)
        {
            return IndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexOfAny(string haystack, char[] needle, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, char[] needle, int startIndex)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexOfAny(string haystack, char[] needle, int startIndex, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, char[] needle, int startIndex, int length)
        {
            return IndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexOfAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Each char becomes a one-character string needle, so character searches share the
        /// string-array path. An empty char array gives -1.
        /// </summary>
        public static int IndexOfAny(string haystack, char[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            var needleStr = new string[needle.Length];
            for (var i = 0; i < needle.Length; i++)
            {
                needleStr[i] = needle[i].ToString();
            }

            return IndexOfAny(haystack, needleStr, startIndex, length, ignoreCase, useLength);
        }

        public static int IndexOfAny(string haystack, string[] needle)
        {
            return IndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexOfAny(string haystack, string[] needle, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, string[] needle, int startIndex)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexOfAny(string haystack, string[] needle, int startIndex, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, string[] needle, int startIndex, int length)
        {
            return IndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexOfAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int IndexOfAny(string haystack, string[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // The first occurrence of each needle is looked up and the smallest position is kept,
            // so with needles "b" and "a" in "ab" the result is 0.
            var first = -1;
            // Every needle is searched in full, even after a hit at the window start. An empty
            // needle string gets 0 from IndexOf, which makes the overall result 0.
            foreach (var check in needle)
            {
                var index = IndexOf(haystack, check, startIndex, length, ignoreCase, useLength);
                if (index >= 0 && (first < 0 || index < first)) first = index;
            }

            return first;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument UAv
        /// form.
        /// </summary>
        public static int IndexOfAny(string haystack, UAv needle)
        {
            return IndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexOfAny(string haystack, UAv needle, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, UAv needle, int startIndex)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexOfAny(string haystack, UAv needle, int startIndex, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexOfAny(string haystack, UAv needle, int startIndex, int length)
        {
            return IndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexOfAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int IndexOfAny(string haystack, UAv needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // The array's values are converted to strings and searched as the needles.
            return IndexOfAny(haystack, needle.ValuesAsString, startIndex, length, ignoreCase, useLength);
        }
        #endregion

        #region IndexNotOf
        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// form.
        /// </summary>
        public static int IndexNotOf(string haystack, string needle)
        {
            return IndexNotOf(haystack, needle, 0, 0, false, false);
        }

        public static int IndexNotOf(string haystack, string needle, bool ignoreCase)
        {
            return IndexNotOf(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexNotOf(string haystack, string needle, int startIndex)
        {
            return IndexNotOf(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexNotOf(string haystack, string needle, int startIndex, bool ignoreCase)
        {
            return IndexNotOf(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexNotOf(string haystack, string needle, int startIndex, int length)
        {
            return IndexNotOf(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexNotOf(string haystack, string needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexNotOf(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Returns the first window position at which the needle does not start, using IndexOf's
        /// per-position comparison with the test reversed. An empty needle gives -1 and an empty
        /// haystack gives 0. For example, "aab" with "a" matches at positions 0 and 1, so 2 is
        /// returned.
        /// </summary>
        public static int IndexNotOf(string haystack, string needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            if (string.IsNullOrEmpty(needle)) return -1;
            if (string.IsNullOrEmpty(haystack)) return 0;

            // An invalid window gives -1, the same value as finding no such position.
            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;


            var hLen = haystack.Length;
            var nLen = needle.Length;

            var elem_len = elem.Length;
            int i, j, k;
            { //so we don't accidentally use these later by mistake
                char H, N;
                for (j = 0, i = elem.Start; i < hLen && j < elem_len; i++, j++)
                {
                    var match = 0;
                    for (k = 0; k < nLen; k++)
                    {
                        var realI = i + k;
                        // Near the end the needle cannot fit, so match stays below nLen and that
                        // position counts as not matching. For example, "aa" with "aa" returns 1.
                        if (realI >= hLen) break;

                        H = ignoreCase ? char.ToLower(haystack[realI]) : haystack[realI];
                        N = ignoreCase ? char.ToLower(needle[k]) : needle[k];

                        if (H == N)
                        {
                            match++;
                        }
                    }

                    if (match != nLen) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// char-array form.
        /// </summary>
        public static int IndexNotOfAny(string haystack, char[] needle)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, char[] needle, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, char[] needle, int startIndex)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, char[] needle, int startIndex, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, char[] needle, int startIndex, int length)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexNotOfAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Each char becomes a one-character string needle before the string-array search runs.
        /// </summary>
        public static int IndexNotOfAny(string haystack, char[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            var needleStr = new string[needle.Length];
            for (var i = 0; i < needle.Length; i++)
            {
                needleStr[i] = needle[i].ToString();
            }

            return IndexNotOfAny(haystack, needleStr, startIndex, length, ignoreCase, useLength);
        }

        public static int IndexNotOfAny(string haystack, string[] needle)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, int startIndex)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, int startIndex, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, int startIndex, int length)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int IndexNotOfAny(string haystack, string[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // The first position of the window where none of the needles begins. Empty needles
            // are left out; with none left the result is -1, as IndexNotOf gives for an empty
            // needle.
            var checks = needle.Where(n => !string.IsNullOrEmpty(n)).ToArray();
            if (checks.Length == 0) return -1;
            // An empty haystack with at least one non-empty needle gives 0, as IndexNotOf does.
            if (string.IsNullOrEmpty(haystack)) return 0;

            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;

            for (int i = elem.Start, j = 0; i < haystack.Length && j < elem.Length; i++, j++)
            {
                // A position is returned as soon as no needle fully matches there. For example,
                // with needles "a" and "b", "abac" gives 3, the first position holding neither.
                if (!checks.Any(n => NeedleAt(haystack, n, i, ignoreCase))) return i;
            }

            return -1;
        }

        /// <summary>
        /// True when the whole needle stands in haystack at position i.
        /// </summary>
        private static bool NeedleAt(string haystack, string needle, int i, bool ignoreCase)
        {
            // A needle that would run past the end is reported as absent there, which matches how
            // IndexNotOf treats positions near the tail.
            if (i + needle.Length > haystack.Length) return false;
            for (var k = 0; k < needle.Length; k++)
            {
                var h = ignoreCase ? char.ToLower(haystack[i + k]) : haystack[i + k];
                var n = ignoreCase ? char.ToLower(needle[k]) : needle[k];
                if (h != n) return false;
            }

            return true;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument UAv
        /// form.
        /// </summary>
        public static int IndexNotOfAny(string haystack, UAv needle)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, int startIndex)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, int startIndex, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, int startIndex, int length)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase)
        {
            return IndexNotOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int IndexNotOfAny(string haystack, UAv needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // ValuesAsString supplies the needles, as in IndexOfAny.
            return IndexNotOfAny(haystack, needle.ValuesAsString, startIndex, length, ignoreCase, useLength);
        }
        #endregion

        #region LastIndexOf
        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// form.
        /// </summary>
        public static int LastIndexOf(string haystack, string needle)
        {
            return LastIndexOf(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexOf(string haystack, string needle, bool ignoreCase)
        {
            return LastIndexOf(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int LastIndexOf(string haystack, string needle, int startIndex)
        {
            return LastIndexOf(haystack, needle, startIndex, 0, false, false);
        }

        public static int LastIndexOf(string haystack, string needle, int startIndex, bool ignoreCase)
        {
            return LastIndexOf(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int LastIndexOf(string haystack, string needle, int startIndex, int length)
        {
            return LastIndexOf(haystack, needle, startIndex, length, false, true);
        }

        public static int LastIndexOf(string haystack, string needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexOf(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Scans the whole window forward as IndexOf does, but keeps the greatest matching position
        /// instead of stopping at the first one. An empty needle returns 0, not the end of the
        /// haystack.
        /// </summary>
        public static int LastIndexOf(string haystack, string needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            if (string.IsNullOrEmpty(needle)) return 0;
            if (string.IsNullOrEmpty(haystack)) return -1;

            // An invalid window gives -1 before any comparison is made.
            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;


            var hLen = haystack.Length;
            var nLen = needle.Length;

            var elem_len = elem.Length;

            var lastIndex = -1;
            int i, j, k;
            { //so we don't accidentally use these later by mistake
                char H, N;
                for (j = 0, i = elem.Start; i < hLen && j < elem_len; i++, j++)
                {
                    var match = 0;
                    for (k = 0; k < nLen; k++)
                    {
                        var realI = i + k;
                        if (realI >= hLen) break;

                        H = ignoreCase ? char.ToLower(haystack[realI]) : haystack[realI];
                        N = ignoreCase ? char.ToLower(needle[k]) : needle[k];

                        if (H == N)
                        {
                            match++;
                        }
                    }

                    if (match == nLen)
                    {
                        // Positions rise with i, so the last match found is the one kept. For
                        // example, "abab" with "ab" records 0, then 2, and returns 2.
                        if (i > lastIndex) lastIndex = i;
                    }
                }
            }
            return lastIndex;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// char-array form.
        /// </summary>
        public static int LastIndexOfAny(string haystack, char[] needle)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, char[] needle, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, char[] needle, int startIndex)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, char[] needle, int startIndex, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, char[] needle, int startIndex, int length)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int LastIndexOfAny(string haystack, char[] needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Each char becomes a one-character string needle before the string-array search runs.
        /// </summary>
        public static int LastIndexOfAny(string haystack, char[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            var needleStr = new string[needle.Length];
            for (var i = 0; i < needle.Length; i++)
            {
                needleStr[i] = needle[i].ToString();
            }

            return LastIndexOfAny(haystack, needleStr, startIndex, length, ignoreCase, useLength);
        }

        public static int LastIndexOfAny(string haystack, string[] needle)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, int startIndex)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, int startIndex, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, int startIndex, int length)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int LastIndexOfAny(string haystack, string[] needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // The last occurrence of each needle is looked up and the largest position is kept.
            var lastMin = -1;
            // A needle with no match gives -1 and is skipped. An empty needle gives 0, so it
            // decides the result only when no other needle is found past position 0.
            foreach (var check in needle)
            {
                var index = LastIndexOf(haystack, check, startIndex, length, ignoreCase, useLength);
                if (index < 0) continue; //not found
                if (index > lastMin) lastMin = index;
            }

            return lastMin;
        }

        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument UAv
        /// form.
        /// </summary>
        public static int LastIndexOfAny(string haystack, UAv needle)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, int startIndex)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, false, false);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, int startIndex, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, int startIndex, int length)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, false, true);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexOfAny(haystack, needle, startIndex, length, ignoreCase, true);
        }

        public static int LastIndexOfAny(string haystack, UAv needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            // ValuesAsString supplies the needles, as in IndexOfAny.
            return LastIndexOfAny(haystack, needle.ValuesAsString, startIndex, length, ignoreCase, useLength);
        }
        #endregion

        #region LastIndexNotOf
        /// <summary>
        /// These overloads default the start, length and case, and forward to the six-argument
        /// form.
        /// </summary>
        public static int LastIndexNotOf(string haystack, string needle)
        {
            return LastIndexNotOf(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexNotOf(string haystack, string needle, bool ignoreCase)
        {
            return LastIndexNotOf(haystack, needle, 0, 0, ignoreCase, false);
        }

        public static int LastIndexNotOf(string haystack, string needle, int startIndex)
        {
            return LastIndexNotOf(haystack, needle, startIndex, 0, false, false);
        }

        public static int LastIndexNotOf(string haystack, string needle, int startIndex, bool ignoreCase)
        {
            return LastIndexNotOf(haystack, needle, startIndex, 0, ignoreCase, false);
        }

        public static int LastIndexNotOf(string haystack, string needle, int startIndex, int length)
        {
            return LastIndexNotOf(haystack, needle, startIndex, length, false, true);
        }

        public static int LastIndexNotOf(string haystack, string needle, int startIndex, int length, bool ignoreCase)
        {
            return LastIndexNotOf(haystack, needle, startIndex, length, ignoreCase, true);
        }

        /// <summary>
        /// Applies the reverse test of LastIndexOf, returning the greatest window position where
        /// the needle does not fully start. An empty needle gives -1 and an empty haystack gives 0.
        /// </summary>
        public static int LastIndexNotOf(string haystack, string needle, int startIndex, int length,
            bool ignoreCase, bool useLength)
        {
            if (string.IsNullOrEmpty(needle)) return -1;
            if (string.IsNullOrEmpty(haystack)) return 0;

            // An invalid window gives -1 before any comparison is made.
            var elem = UMathUtils.OffsetCalc(haystack.Length, startIndex, useLength, length);
            if (!elem.IsValid) return -1;


            var hLen = haystack.Length;
            var nLen = needle.Length;

            var elem_len = elem.Length;

            var lastIndex = -1;
            int i, j, k;
            { //so we don't accidentally use these later by mistake
                char H, N;
                for (j = 0, i = elem.Start; i < hLen && j < elem_len; i++, j++)
                {
                    var match = 0;
                    for (k = 0; k < nLen; k++)
                    {
                        var realI = i + k;
                        if (realI >= hLen) break;

                        H = ignoreCase ? char.ToLower(haystack[realI]) : haystack[realI];
                        N = ignoreCase ? char.ToLower(needle[k]) : needle[k];

                        if (H == N)
                        {
                            match++;
                        }
                    }

                    if (match != nLen)
                    {
                        // For example, "abab" with "ab" fails at positions 1 and 3 and returns 3,
                        // since only one character remains from there.
                        if (i > lastIndex) lastIndex = i;
                    }
                }
            }
            return lastIndex;
        }

        /// <summary>
        /// These char-array overloads default the start, length and case, and forward to the
        /// six-argument char-array form.
        /// </summary>
        public static int LastIndexNotOfAny(string haystack, char[] needle)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, false, false);
        }

        public static int LastIndexNotOfAny(string haystack, char[] needle, bool ignoreCase)
        {
            return LastIndexNotOfAny(haystack, needle, 0, 0, ignoreCase, false);
        }
        #endregion
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Sputnik.LEnums;
using Sputnik.LString.UScanf;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Basic string helpers: copies, trimming, padding, whitespace and slash handling, and the
    /// character extensions used by the text parsers.
    /// </summary>
    public static partial class UStringUtils
    {
        #region Constants

        /// <summary>
        /// The empty string.
        /// </summary>
        public const string Empty = "";

        /// <summary>
        /// Longest quoted-printable line before a soft break ("=" CRLF) is added; with the "="
        /// the line is 76 characters, the limit of RFC 2045.
        /// </summary>
        public const int QprintMaxl = 75;

        /// <summary>
        /// Characters removed by Trim, TrimLeft and TrimRight when no list is given: space, tab,
        /// line feed, carriage return, NUL and vertical tab.
        /// </summary>
        private static readonly char[] DefaultTrimChars = { ' ', '\t', '\n', '\r', '\0', '\x0B' };

        /// <summary>
        /// Characters StripWhitespace treats as whitespace when no list is given: the trim set
        /// plus form feed.
        /// </summary>
        private static readonly char[] DefaultWhitespaceChars = { ' ', '\t', '\n', '\r', '\0', '\x0B', '\f' };

        private static readonly byte[] StrEncSaltBytes =
        {
            0x53, 0x70, 0x6B, 0x2E, 0x53, 0x74, 0x72, 0x45,
            0x6E, 0x63, 0x72, 0x79, 0x70, 0x74, 0x9E, 0x3B
        };

        /// <summary>
        /// Salt used by Encrypt and Decrypt when the caller gives none. A fresh copy is returned on
        /// each read, so callers cannot change the shared bytes.
        /// </summary>
        public static byte[] StrEncSalt => (byte[])StrEncSaltBytes.Clone();

        [ThreadStatic]
        private static UScanfParser _myScanf;

        /// <summary>
        /// The scanf parser used by Scanf. Each thread has its own, so the results of one parse
        /// are not overwritten by another thread before they are copied out.
        /// </summary>
        private static UScanfParser MyScanf => _myScanf ??= new UScanfParser();

        #endregion

        #region Copies and new strings

        /// <summary>
        /// Makes a new string instance with the same characters. Callers may write into the copy
        /// through a UCharPtr without touching the original (or an interned literal).
        /// </summary>
        public static string Copy(string str)
        {
            if (str == null)
            {
                return null;
            }

            return new string(str.ToCharArray());
        }

        /// <summary>
        /// Makes a new string instance from length characters of str starting at start.
        /// </summary>
        public static string Copy(string str, int start, int length)
        {
            return new string(str.ToCharArray(start, length));
        }

        /// <summary>
        /// A string of width copies of filler; a width of zero or less gives an empty string.
        /// </summary>
        public static string StrNew(char filler, int width)
        {
            return width <= 0 ? Empty : new string(filler, width);
        }

        /// <summary>
        /// Duplicates a string into a new instance.
        /// </summary>
        public static string StrDup(string str)
        {
            return str == null ? Empty : Copy(str);
        }

        /// <summary>
        /// Clones a string into a new instance.
        /// </summary>
        public static string StrClone(string str)
        {
            return str == null ? Empty : Copy(str);
        }

        /// <summary>
        /// Repeats a string n times; zero or a negative count gives an empty string.
        /// </summary>
        public static string StrRepeat(this string str, int n)
        {
            if (string.IsNullOrEmpty(str) || n <= 0)
            {
                return Empty;
            }

            var sb = new StringBuilder(str.Length * n);
            for (var i = 0; i < n; i++)
            {
                sb.Append(str);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Pads input to padLength characters with padString, repeated and cut as needed. Left
        /// pads in front, Right behind, Both splits the padding with the odd character going to
        /// the right. A length not above the input length, or an empty pad string, returns the
        /// input unchanged. For example "5" padded to 3 with "0" on the left gives "005".
        /// </summary>
        public static string StrPad(this string input, int padLength, string padString = " ",
            UStrPaddingType padType = UStrPaddingType.Right)
        {
            input ??= Empty;
            var numPad = padLength - input.Length;
            if (numPad <= 0 || string.IsNullOrEmpty(padString))
            {
                return input;
            }

            int left, right;
            switch (padType)
            {
                case UStrPaddingType.Left:
                    left = numPad;
                    right = 0;
                    break;
                case UStrPaddingType.Both:
                    left = numPad / 2;
                    right = numPad - left;
                    break;
                default:
                    left = 0;
                    right = numPad;
                    break;
            }

            var sb = new StringBuilder(padLength);
            for (var i = 0; i < left; i++)
            {
                sb.Append(padString[i % padString.Length]);
            }

            sb.Append(input);
            for (var i = 0; i < right; i++)
            {
                sb.Append(padString[i % padString.Length]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Pads a string on the right with filler until it is reqLength long; a longer string is
        /// returned as it is.
        /// </summary>
        public static string StrGrow(string str, int reqLength, char filler)
        {
            str ??= Empty;
            if (str.Length >= reqLength)
            {
                return str;
            }

            return str + new string(filler, reqLength - str.Length);
        }

        /// <summary>
        /// Pads a decimal number with zeros on the left to size characters. A leading sign stays
        /// in front: "-42" with size 5 gives "-0042". Longer text is returned as it is.
        /// </summary>
        public static string DecPad(string str, int size)
        {
            str ??= Empty;
            if (str.Length >= size)
            {
                return str;
            }

            var sign = Empty;
            var digits = str;
            if (digits.Length > 0 && (digits[0] == '-' || digits[0] == '+'))
            {
                sign = digits.Substring(0, 1);
                digits = digits.Substring(1);
            }

            return sign + new string('0', size - str.Length) + digits;
        }

        #endregion

        #region Trim

        /// <summary>
        /// Removes space, tab, line breaks, NUL and vertical tab from both ends.
        /// </summary>
        public static string Trim(string str)
        {
            return Trim(str, DefaultTrimChars);
        }

        /// <summary>
        /// Removes the given characters from both ends; a null or empty list uses the default set.
        /// </summary>
        public static string Trim(string str, char[] charList)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            return str.Trim(TrimSet(charList));
        }

        /// <summary>
        /// Removes the default trim characters from the start.
        /// </summary>
        public static string TrimLeft(string str)
        {
            return TrimLeft(str, DefaultTrimChars);
        }

        /// <summary>
        /// Removes the given characters from the start.
        /// </summary>
        public static string TrimLeft(string str, char[] charList)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            return str.TrimStart(TrimSet(charList));
        }

        /// <summary>
        /// Same as TrimLeft.
        /// </summary>
        public static string TrimStart(string str)
        {
            return TrimLeft(str);
        }

        /// <summary>
        /// Same as TrimLeft.
        /// </summary>
        public static string TrimStart(string str, char[] charList)
        {
            return TrimLeft(str, charList);
        }

        /// <summary>
        /// Removes the default trim characters from the end.
        /// </summary>
        public static string TrimRight(string str)
        {
            return TrimRight(str, DefaultTrimChars);
        }

        /// <summary>
        /// Removes the given characters from the end.
        /// </summary>
        public static string TrimRight(string str, char[] charList)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            return str.TrimEnd(TrimSet(charList));
        }

        /// <summary>
        /// Same as TrimRight.
        /// </summary>
        public static string TrimEnd(string str)
        {
            return TrimRight(str);
        }

        /// <summary>
        /// Same as TrimRight.
        /// </summary>
        public static string TrimEnd(string str, char[] charList)
        {
            return TrimRight(str, charList);
        }

        /// <summary>
        /// Trims both ends and gives null when nothing is left.
        /// </summary>
        public static string TrimToNull(string str)
        {
            var trimmed = Trim(str);
            return trimmed.Length == 0 ? null : trimmed;
        }

        private static char[] TrimSet(char[] charList)
        {
            return charList == null || charList.Length == 0 ? DefaultTrimChars : charList;
        }

        /// <summary>
        /// Strips whitespace as the flags ask: StripLeading and StripTrailing remove it from the
        /// ends, StripDoubleSpaces turns every run into its first character, and StripAllSpaces
        /// removes all of it (the other flags then add nothing). charList names the characters
        /// that count as whitespace; null or empty means space, tab, line breaks, NUL, vertical
        /// tab and form feed. For example "  a   b  " with leading, trailing and double gives
        /// "a b".
        /// </summary>
        public static string StripWhitespace(string str, UStripWsFlags flags, char[] charList = null)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var ws = charList == null || charList.Length == 0 ? DefaultWhitespaceChars : charList;

            if ((flags & UStripWsFlags.StripAllSpaces) != 0)
            {
                var all = new StringBuilder(str.Length);
                foreach (var c in str)
                {
                    if (Array.IndexOf(ws, c) < 0)
                    {
                        all.Append(c);
                    }
                }

                return all.ToString();
            }

            if ((flags & UStripWsFlags.StripLeading) != 0)
            {
                str = str.TrimStart(ws);
            }

            if ((flags & UStripWsFlags.StripTrailing) != 0)
            {
                str = str.TrimEnd(ws);
            }

            if ((flags & UStripWsFlags.StripDoubleSpaces) != 0)
            {
                var sb = new StringBuilder(str.Length);
                var lastWasWs = false;
                foreach (var c in str)
                {
                    var isWs = Array.IndexOf(ws, c) >= 0;
                    if (isWs && lastWasWs)
                    {
                        continue;
                    }

                    sb.Append(c);
                    lastWasWs = isWs;
                }

                str = sb.ToString();
            }

            return str;
        }

        #endregion

        #region Character extensions

        /// <summary>
        /// Lower-case form of a character.
        /// </summary>
        public static char ToLower(this char c)
        {
            return UCharUtils.ToLower(c);
        }

        /// <summary>
        /// True if the character is an upper-case letter.
        /// </summary>
        public static bool IsUpper(this char c)
        {
            return UCharUtils.IsUpper(c);
        }

        /// <summary>
        /// True if the character is one of chars.
        /// </summary>
        public static bool IsCharOf(this char c, char[] chars)
        {
            return chars != null && UCharUtils.IsCharOf(c, chars);
        }

        /// <summary>
        /// True if the character is one of chars.
        /// </summary>
        public static bool InArray(this char c, char[] chars)
        {
            return chars != null && UCharUtils.InArray(c, chars);
        }

        /// <summary>
        /// Value of a digit in bases up to 36: '0'-'9' give 0-9 and letters of either case give
        /// 10-35. Any other character gives 36, which is not a digit in any base.
        /// </summary>
        public static int AlphaNumericToDigit(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }

            if (c >= 'a' && c <= 'z')
            {
                return c - 'a' + 10;
            }

            if (c >= 'A' && c <= 'Z')
            {
                return c - 'A' + 10;
            }

            return 36;
        }

        #endregion

        #region Case and order

        /// <summary>
        /// Reverses a string by text elements, so surrogate pairs and combining marks stay whole.
        /// </summary>
        public static string Reverse(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var enumerator = StringInfo.GetTextElementEnumerator(str);
            var elements = new System.Collections.Generic.List<string>();
            while (enumerator.MoveNext())
            {
                elements.Add(enumerator.GetTextElement());
            }

            elements.Reverse();
            return string.Concat(elements);
        }

        /// <summary>
        /// Rotates the ASCII letters by 13 places; every other character is kept.
        /// </summary>
        public static string Rotate13(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                var c = chars[i];
                if (c >= 'a' && c <= 'z')
                {
                    chars[i] = (char)('a' + (c - 'a' + 13) % 26);
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    chars[i] = (char)('A' + (c - 'A' + 13) % 26);
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Proper case: the first letter of every word upper case, the rest lower case. A word
        /// starts after any character that is not a letter, a digit or an apostrophe inside a
        /// word, so "hELLO wORLD-o'neil" gives "Hello World-O'neil".
        /// </summary>
        public static string StrProper(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var chars = str.ToCharArray();
            var inWord = false;
            for (var i = 0; i < chars.Length; i++)
            {
                var c = chars[i];
                if (char.IsLetter(c))
                {
                    chars[i] = inWord ? char.ToLower(c) : char.ToUpper(c);
                    inWord = true;
                }
                else if (char.IsDigit(c))
                {
                    inWord = true;
                }
                else if (c == '\'' && inWord && i + 1 < chars.Length && char.IsLetter(chars[i + 1]))
                {
                    // An apostrophe between letters keeps the word going.
                }
                else
                {
                    inWord = false;
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Length in text elements (a surrogate pair or a letter with its combining marks counts
        /// once), minus adjust.
        /// </summary>
        public static int StrLen(string str, int adjust)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -adjust;
            }

            return new StringInfo(str).LengthInTextElements - adjust;
        }

        #endregion

        #region Line breaks and slashes

        /// <summary>
        /// Inserts "&lt;br /&gt;" before every line break (CRLF, LF, CR and LFCR count once).
        /// </summary>
        public static string AddBr(string str)
        {
            return AddBr(str, true);
        }

        /// <summary>
        /// Inserts a break tag before every line break: "&lt;br /&gt;" when encase is true,
        /// "&lt;br&gt;" otherwise. The line breaks themselves are kept.
        /// </summary>
        public static string AddBr(string str, bool encase)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var tag = encase ? "<br />" : "<br>";
            var sb = new StringBuilder(str.Length + 16);
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (c == '\r' || c == '\n')
                {
                    sb.Append(tag);
                    sb.Append(c);
                    // A two-character break (CRLF or LFCR) gets a single tag.
                    if (i + 1 < str.Length && (str[i + 1] == '\r' || str[i + 1] == '\n') && str[i + 1] != c)
                    {
                        sb.Append(str[++i]);
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Escapes, C style, the first lenStr characters of str that appear in the first lenCmp
        /// characters of charList. The list may hold ranges written "a..z". Control and non-ASCII
        /// characters up to 255 become \a, \b, \t, \n, \v, \f, \r or a three-digit octal escape;
        /// any other listed character gets a backslash in front. Characters past lenStr are copied
        /// unchanged.
        /// </summary>
        public static string AddCSlashes(string str, int lenStr, string charList, int lenCmp)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            lenStr = Math.Max(0, Math.Min(lenStr, str.Length));
            lenCmp = charList == null ? 0 : Math.Max(0, Math.Min(lenCmp, charList.Length));

            var mask = new System.Collections.Generic.HashSet<char>();
            for (var i = 0; i < lenCmp; i++)
            {
                var c = charList[i];
                // "a..z" marks the whole range when the upper end is not below the lower one.
                if (i + 3 < lenCmp && charList[i + 1] == '.' && charList[i + 2] == '.' && charList[i + 3] >= c)
                {
                    for (var r = (int)c; r <= charList[i + 3]; r++)
                    {
                        mask.Add((char)r);
                    }

                    i += 3;
                    continue;
                }

                mask.Add(c);
            }

            var sb = new StringBuilder(str.Length * 2);
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (i >= lenStr || !mask.Contains(c))
                {
                    sb.Append(c);
                    continue;
                }

                sb.Append('\\');
                if (c < 32 || (c > 126 && c <= 255))
                {
                    switch (c)
                    {
                        case '\n': sb.Append('n'); break;
                        case '\t': sb.Append('t'); break;
                        case '\r': sb.Append('r'); break;
                        case '\a': sb.Append('a'); break;
                        case '\v': sb.Append('v'); break;
                        case '\b': sb.Append('b'); break;
                        case '\f': sb.Append('f'); break;
                        default: sb.Append(Convert.ToString(c, 8).PadLeft(3, '0')); break;
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Undoes C-style escapes: \a \b \f \n \r \t \v, \xHH (one or two hex digits), \ooo (one
        /// to three octal digits); any other escaped character stands for itself.
        /// </summary>
        public static string StripCSlashes(string str)
        {
            var len = 0;
            return StripCSlashes(str, ref len);
        }

        /// <summary>
        /// Undoes C-style escapes in the first len characters of str (zero, a negative value or
        /// more than the length means all of it; the rest is copied as it is) and sets len to the
        /// length of the result.
        /// </summary>
        public static string StripCSlashes(string str, ref int len)
        {
            if (string.IsNullOrEmpty(str))
            {
                len = 0;
                return Empty;
            }

            var end = len <= 0 || len > str.Length ? str.Length : len;
            var sb = new StringBuilder(str.Length);
            var i = 0;
            while (i < end)
            {
                var c = str[i];
                if (c != '\\' || i + 1 >= end)
                {
                    sb.Append(c);
                    i++;
                    continue;
                }

                i++;
                c = str[i];
                switch (c)
                {
                    case 'n': sb.Append('\n'); i++; break;
                    case 't': sb.Append('\t'); i++; break;
                    case 'r': sb.Append('\r'); i++; break;
                    case 'a': sb.Append('\a'); i++; break;
                    case 'v': sb.Append('\v'); i++; break;
                    case 'b': sb.Append('\b'); i++; break;
                    case 'f': sb.Append('\f'); i++; break;
                    case 'x':
                        if (i + 1 < end && UCharUtils.IsXDigit(str[i + 1]))
                        {
                            var value = AlphaNumericToDigit(str[++i]);
                            if (i + 1 < end && UCharUtils.IsXDigit(str[i + 1]))
                            {
                                value = value * 16 + AlphaNumericToDigit(str[++i]);
                            }

                            sb.Append((char)value);
                            i++;
                        }
                        else
                        {
                            sb.Append('x');
                            i++;
                        }
                        break;
                    default:
                        if (c >= '0' && c <= '7')
                        {
                            var value = 0;
                            var digits = 0;
                            while (digits < 3 && i < end && str[i] >= '0' && str[i] <= '7')
                            {
                                value = value * 8 + (str[i] - '0');
                                digits++;
                                i++;
                            }

                            sb.Append((char)(value & 0xFF));
                        }
                        else
                        {
                            sb.Append(c);
                            i++;
                        }
                        break;
                }
            }

            if (end < str.Length)
            {
                sb.Append(str, end, str.Length - end);
            }

            len = sb.Length;
            return sb.ToString();
        }

        #endregion

        #region Seconds to text

        private static readonly (ulong Seconds, string Long)[] TimeUnits =
        {
            (29030400uL, "year"),
            (2419200uL, "month"),
            (604800uL, "week"),
            (86400uL, "day"),
            (3600uL, "hour"),
            (60uL, "minute"),
            (1uL, "second")
        };

        /// <summary>
        /// Short duration text in the form TextToSeconds reads: colon-separated fields from the
        /// highest unit that is not zero down to seconds (year, month, week, day, hour, minute,
        /// second, with a month of 4 weeks and a year of 12 such months), at least minutes and
        /// seconds, every field after the first with two digits: 3725 gives "1:02:05", 90061
        /// gives "1:01:01:01" and 0 gives "0:00".
        /// </summary>
        public static string SecondsToText(ulong seconds)
        {
            var fields = new System.Collections.Generic.List<ulong>();
            foreach (var unit in TimeUnits)
            {
                var count = seconds / unit.Seconds;
                seconds -= count * unit.Seconds;
                if (fields.Count > 0 || count > 0 || unit.Seconds <= 60)
                {
                    fields.Add(count);
                }
            }

            var sb = new StringBuilder();
            for (var i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(':');
                }

                sb.Append(fields[i].ToString(i == 0 ? "0" : "00", CultureInfo.InvariantCulture));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Long duration text, leaving out units that are zero: 3725 gives "1 hour, 2 minutes,
        /// 5 seconds" and 0 gives "0 seconds".
        /// </summary>
        public static string SecondsToTextLong(ulong seconds)
        {
            if (seconds == 0)
            {
                return "0 seconds";
            }

            var parts = new System.Collections.Generic.List<string>();
            foreach (var unit in TimeUnits)
            {
                var count = seconds / unit.Seconds;
                if (count == 0)
                {
                    continue;
                }

                seconds -= count * unit.Seconds;
                parts.Add(count.ToString(CultureInfo.InvariantCulture) + " " + unit.Long + (count == 1 ? "" : "s"));
            }

            return string.Join(", ", parts);
        }

        #endregion
    }
}

using System;
using System.Globalization;
using Sputnik.LMath;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Reading numbers out of strings: the C-style strtol/strtoul/strtod family, the ato*
    /// shortcuts and the number classifier used by the math and conversion functions.
    /// </summary>
    public static partial class UStringUtils
    {
        #region ato*

        /// <summary>
        /// Reads a decimal integer from str starting at start (leading whitespace and a sign are
        /// allowed; reading stops at the first non-digit). Values out of range are clamped; no
        /// digits give 0.
        /// </summary>
        public static int Atoi(string str, int start)
        {
            var value = StrToL(str, start, 10);
            if (value > int.MaxValue) return int.MaxValue;
            if (value < int.MinValue) return int.MinValue;
            return (int)value;
        }

        /// <summary>
        /// Reads a decimal 64-bit integer from str starting at start.
        /// </summary>
        public static long Atol(string str, int start)
        {
            return StrToL(str, start, 10);
        }

        /// <summary>
        /// Reads a decimal unsigned 32-bit integer from str starting at start; values above the
        /// range are clamped. A minus sign wraps, as in strtoul.
        /// </summary>
        public static uint Atou(string str, int start)
        {
            var value = StrTouL(str, start, 10);
            return value > uint.MaxValue ? uint.MaxValue : (uint)value;
        }

        /// <summary>
        /// Reads a decimal unsigned 64-bit integer from str starting at start.
        /// </summary>
        public static ulong AtouL(string str, int start)
        {
            return StrTouL(str, start, 10);
        }

        /// <summary>
        /// Reads a floating-point number from str starting at start.
        /// </summary>
        public static double Atod(string str, int start)
        {
            return StrToD(str, start);
        }

        /// <summary>
        /// Reads a single-precision floating-point number from str starting at start.
        /// </summary>
        public static float Atof(string str, int start)
        {
            return StrToF(str, start);
        }

        /// <summary>
        /// Reads a big integer from str starting at start, in the base its prefix gives ("0x"
        /// hexadecimal, "0b" binary, a leading 0 octal, else decimal).
        /// </summary>
        public static UBigInt Atob(string str, int start)
        {
            return StrToB(str, start);
        }

        /// <summary>
        /// Reads a big integer from str starting at start like Atob, without reporting where it
        /// ended.
        /// </summary>
        public static UBigInt StrToB(string str, int start)
        {
            var endptr = 0;
            return StrToB(str, start, ref endptr);
        }

        #endregion

        #region strto*

        /// <summary>
        /// strtol: reads a signed integer in the given radix (2 to 36, or 0 to pick it from the
        /// prefix: "0x" hex, "0b" binary, a leading 0 octal, else decimal) from str at start.
        /// </summary>
        public static long StrToL(string str, int start, int radix)
        {
            var endptr = 0;
            return StrToL(str, start, ref endptr, radix);
        }

        /// <summary>
        /// strtol: as above, and endptr receives the index just past the number, or start when
        /// no digits were read. Leading whitespace and one sign are skipped; with radix 16 (or 2)
        /// the matching prefix may be present. Overflow clamps to the long range.
        /// </summary>
        public static long StrToL(string str, int start, ref int endptr, int radix)
        {
            var magnitude = ParseInteger(str, start, ref endptr, radix, out var negative, out var overflow);
            if (negative)
            {
                if (overflow || magnitude > (ulong)long.MaxValue + 1) return long.MinValue;
                return (long)(0 - magnitude);
            }

            if (overflow || magnitude > long.MaxValue) return long.MaxValue;
            return (long)magnitude;
        }

        /// <summary>
        /// strtoul: reads an unsigned integer like StrToL; a minus sign negates the value modulo
        /// 2^64, and overflow gives ulong.MaxValue.
        /// </summary>
        public static ulong StrTouL(string str, int start, int radix)
        {
            var endptr = 0;
            return StrTouL(str, start, ref endptr, radix);
        }

        /// <summary>
        /// strtoul with the end index written to endptr.
        /// </summary>
        public static ulong StrTouL(string str, int start, ref int endptr, int radix)
        {
            var magnitude = ParseInteger(str, start, ref endptr, radix, out var negative, out var overflow);
            if (overflow) return ulong.MaxValue;
            return negative ? unchecked(0 - magnitude) : magnitude;
        }

        /// <summary>
        /// strtod: reads a double from str at start.
        /// </summary>
        public static double StrToD(string str, int start)
        {
            var endptr = 0;
            return StrToD(str, start, ref endptr);
        }

        /// <summary>
        /// strtod: after optional whitespace and sign, reads a decimal number with optional
        /// fraction and exponent ("1.5e3"), a hex number with optional fraction and binary
        /// exponent ("0x1.8p1" is 3), or "inf", "infinity", "nan" in any case. endptr receives the
        /// index after the number, or start when nothing was read (the result is then 0).
        /// </summary>
        public static double StrToD(string str, int start, ref int endptr)
        {
            endptr = start;
            if (str == null) return 0;
            if (start < 0) start = 0;

            var i = start;
            var len = str.Length;
            while (i < len && char.IsWhiteSpace(str[i])) i++;

            var negative = false;
            if (i < len && (str[i] == '+' || str[i] == '-'))
            {
                negative = str[i] == '-';
                i++;
            }

            double value;
            if (MatchWord(str, i, "infinity"))
            {
                value = double.PositiveInfinity;
                i += 8;
            }
            else if (MatchWord(str, i, "inf"))
            {
                value = double.PositiveInfinity;
                i += 3;
            }
            else if (MatchWord(str, i, "nan"))
            {
                value = double.NaN;
                i += 3;
            }
            else if (i + 2 < len && str[i] == '0' && (str[i + 1] == 'x' || str[i + 1] == 'X') &&
                     (UCharUtils.IsXDigit(str[i + 2]) || (str[i + 2] == '.' && i + 3 < len && UCharUtils.IsXDigit(str[i + 3]))))
            {
                i += 2;
                value = 0;
                var any = false;
                while (i < len && UCharUtils.IsXDigit(str[i]))
                {
                    value = value * 16 + AlphaNumericToDigit(str[i]);
                    i++;
                    any = true;
                }

                if (i < len && str[i] == '.')
                {
                    var scale = 1.0 / 16;
                    var j = i + 1;
                    while (j < len && UCharUtils.IsXDigit(str[j]))
                    {
                        value += AlphaNumericToDigit(str[j]) * scale;
                        scale /= 16;
                        j++;
                        any = true;
                    }

                    i = j;
                }

                if (!any) return 0;

                if (i < len && (str[i] == 'p' || str[i] == 'P'))
                {
                    var j = i + 1;
                    var expNegative = false;
                    if (j < len && (str[j] == '+' || str[j] == '-'))
                    {
                        expNegative = str[j] == '-';
                        j++;
                    }

                    if (j < len && char.IsDigit(str[j]))
                    {
                        var exp = 0;
                        while (j < len && char.IsDigit(str[j]))
                        {
                            if (exp < 100000) exp = exp * 10 + (str[j] - '0');
                            j++;
                        }

                        value *= Math.Pow(2, expNegative ? -exp : exp);
                        i = j;
                    }
                }
            }
            else
            {
                var numStart = i;
                var digits = 0;
                while (i < len && str[i] >= '0' && str[i] <= '9')
                {
                    i++;
                    digits++;
                }

                if (i < len && str[i] == '.')
                {
                    var j = i + 1;
                    var fraction = 0;
                    while (j < len && str[j] >= '0' && str[j] <= '9')
                    {
                        j++;
                        fraction++;
                    }

                    if (digits + fraction > 0)
                    {
                        i = j;
                        digits += fraction;
                    }
                }

                if (digits == 0) return 0;

                if (i < len && (str[i] == 'e' || str[i] == 'E'))
                {
                    var j = i + 1;
                    if (j < len && (str[j] == '+' || str[j] == '-')) j++;
                    if (j < len && str[j] >= '0' && str[j] <= '9')
                    {
                        while (j < len && str[j] >= '0' && str[j] <= '9') j++;
                        i = j;
                    }
                }

                var text = str.Substring(numStart, i - numStart);
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    // Only an exponent too large for a double gets here.
                    value = double.PositiveInfinity;
                }
            }

            endptr = i;
            return negative ? -value : value;
        }

        /// <summary>
        /// strtod narrowed to float.
        /// </summary>
        public static float StrToF(string str, int start)
        {
            return (float)StrToD(str, start);
        }

        /// <summary>
        /// strtod narrowed to float, with the end index written to endptr.
        /// </summary>
        public static float StrToF(string str, int start, ref int endptr)
        {
            return (float)StrToD(str, start, ref endptr);
        }

        /// <summary>
        /// Shared part of strtol and strtoul: reads the magnitude and sign.
        /// </summary>
        private static ulong ParseInteger(string str, int start, ref int endptr, int radix, out bool negative, out bool overflow)
        {
            negative = false;
            overflow = false;
            endptr = start;

            if (str == null || radix < 0 || radix == 1 || radix > 36) return 0;
            if (start < 0) start = 0;

            var i = start;
            var len = str.Length;
            while (i < len && char.IsWhiteSpace(str[i])) i++;

            if (i < len && (str[i] == '+' || str[i] == '-'))
            {
                negative = str[i] == '-';
                i++;
            }

            // A prefix only counts when a digit of its base follows, so "0x" alone reads as 0.
            if (i + 1 < len && str[i] == '0')
            {
                var p = str[i + 1];
                if ((radix == 0 || radix == 16) && (p == 'x' || p == 'X') && i + 2 < len && AlphaNumericToDigit(str[i + 2]) < 16)
                {
                    radix = 16;
                    i += 2;
                }
                else if ((radix == 0 || radix == 2) && (p == 'b' || p == 'B') && i + 2 < len && AlphaNumericToDigit(str[i + 2]) < 2)
                {
                    radix = 2;
                    i += 2;
                }
            }

            if (radix == 0)
            {
                radix = i < len && str[i] == '0' ? 8 : 10;
            }

            ulong value = 0;
            var any = false;
            var r = (ulong)radix;
            while (i < len)
            {
                var d = AlphaNumericToDigit(str[i]);
                if (d >= radix) break;

                if (!overflow)
                {
                    if (value > (ulong.MaxValue - (ulong)d) / r)
                    {
                        overflow = true;
                    }
                    else
                    {
                        value = value * r + (ulong)d;
                    }
                }

                any = true;
                i++;
            }

            if (!any)
            {
                negative = false;
                overflow = false;
                return 0;
            }

            endptr = i;
            return value;
        }

        private static bool MatchWord(string str, int index, string word)
        {
            return index + word.Length <= str.Length &&
                   string.Compare(str, index, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Reads the decimal digits of str from position, at most length characters; position is
        /// moved past them. Gives -1 if the value does not fit a long (position still moves).
        /// </summary>
        public static long SubstringToLongInteger(string str, int length, ref int position)
        {
            long value = 0;
            var overflow = false;
            var end = Math.Min(str.Length, position + Math.Max(0, length));
            while (position < end && str[position] >= '0' && str[position] <= '9')
            {
                var d = str[position] - '0';
                if (!overflow)
                {
                    if (value > (long.MaxValue - d) / 10)
                    {
                        overflow = true;
                    }
                    else
                    {
                        value = value * 10 + d;
                    }
                }

                position++;
            }

            return overflow ? -1 : value;
        }

        #endregion

        #region StringToNumber

        /// <summary>
        /// Classifies the whole string (surrounding whitespace allowed) as a number and gives its
        /// value in all three outputs. Exactly one of Integer, LongInteger and Double is set, with
        /// IsNumber; text that is not a number gives Unconvertible and zeros. Whole decimal
        /// numbers are Integer when they fit an int, LongInteger when they fit a long and Double
        /// beyond that; a fraction, an exponent, "inf", "infinity" or "nan" (any case) make a
        /// Double. "0x" hex (up to 16 digits, wrapping like StringToInt64) also sets IsHexadecimal.
        /// </summary>
        public static NumberInfo StringToNumber(string str, out int intValue, out long longValue, out double doubleValue)
        {
            intValue = 0;
            longValue = 0;
            doubleValue = 0;

            if (string.IsNullOrEmpty(str))
            {
                return NumberInfo.Unconvertible;
            }

            var text = str.Trim();
            if (text.Length == 0)
            {
                return NumberInfo.Unconvertible;
            }

            var i = 0;
            var negative = false;
            if (text[0] == '+' || text[0] == '-')
            {
                negative = text[0] == '-';
                i = 1;
            }

            var body = text.Substring(i);

            // Hexadecimal.
            if (body.Length > 2 && body[0] == '0' && (body[1] == 'x' || body[1] == 'X'))
            {
                var hex = body.Substring(2);
                if (hex.Length > 16 || !IsAllDigits(hex, 16))
                {
                    return NumberInfo.Unconvertible;
                }

                var raw = unchecked((long)Convert.ToUInt64(hex, 16));
                if (negative) raw = unchecked(-raw);
                return SetInteger(raw, out intValue, out longValue, out doubleValue) | NumberInfo.IsHexadecimal;
            }

            // Whole decimal number.
            if (body.Length > 0 && IsAllDigits(body, 10))
            {
                if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var l))
                {
                    return SetInteger(l, out intValue, out longValue, out doubleValue);
                }

                doubleValue = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                return SetDouble(doubleValue, out intValue, out longValue, out doubleValue);
            }

            // Infinity and NaN, in any case.
            var lower = body.ToLowerInvariant();
            if (lower == "inf" || lower == "infinity" || body == "\u221E")
            {
                return SetDouble(negative ? double.NegativeInfinity : double.PositiveInfinity,
                    out intValue, out longValue, out doubleValue);
            }

            if (lower == "nan")
            {
                return SetDouble(double.NaN, out intValue, out longValue, out doubleValue);
            }

            // Fraction and/or exponent: digits must be present and nothing else may follow.
            if (IsDecimalFloat(body) &&
                double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
            {
                return SetDouble(d, out intValue, out longValue, out doubleValue);
            }

            return NumberInfo.Unconvertible;
        }

        private static NumberInfo SetInteger(long value, out int intValue, out long longValue, out double doubleValue)
        {
            intValue = unchecked((int)value);
            longValue = value;
            doubleValue = value;
            return NumberInfo.IsNumber | (value >= int.MinValue && value <= int.MaxValue
                ? NumberInfo.Integer
                : NumberInfo.LongInteger);
        }

        private static NumberInfo SetDouble(double value, out int intValue, out long longValue, out double doubleValue)
        {
            doubleValue = value;
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                intValue = 0;
                longValue = 0;
            }
            else
            {
                longValue = value >= long.MaxValue ? long.MaxValue : value <= long.MinValue ? long.MinValue : (long)value;
                intValue = unchecked((int)longValue);
            }

            return NumberInfo.IsNumber | NumberInfo.Double;
        }

        private static bool IsAllDigits(string text, int radix)
        {
            if (text.Length == 0) return false;
            foreach (var c in text)
            {
                if (AlphaNumericToDigit(c) >= radix) return false;
            }

            return true;
        }

        /// <summary>
        /// digits [. digits] [e [sign] digits], with at least one mantissa digit.
        /// </summary>
        private static bool IsDecimalFloat(string body)
        {
            var i = 0;
            var digits = 0;
            while (i < body.Length && char.IsDigit(body[i]) && body[i] <= '9') { i++; digits++; }
            if (i < body.Length && body[i] == '.')
            {
                i++;
                while (i < body.Length && char.IsDigit(body[i]) && body[i] <= '9') { i++; digits++; }
            }

            if (digits == 0) return false;

            if (i < body.Length && (body[i] == 'e' || body[i] == 'E'))
            {
                i++;
                if (i < body.Length && (body[i] == '+' || body[i] == '-')) i++;
                var expDigits = 0;
                while (i < body.Length && char.IsDigit(body[i]) && body[i] <= '9') { i++; expDigits++; }
                if (expDigits == 0) return false;
            }

            return i == body.Length;
        }

        #endregion
    }
}

using System;
using System.Globalization;
using System.Text;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of number and text conversions: hex, octal and binary digits,
    /// the IEEE bits of floating values as hex, and Roman numerals.
    /// </summary>
    public static class UConvUtils
    {
        private static readonly (int Value, string Numeral)[] RomanNumerals =
        {
            (1000, "M"), (900, "CM"), (500, "D"), (400, "CD"), (100, "C"), (90, "XC"),
            (50, "L"), (40, "XL"), (10, "X"), (9, "IX"), (5, "V"), (4, "IV"), (1, "I")
        };

        #region Integers

        /// <summary>
        /// Uppercase hex digits of value, negatives as their 64-bit two's complement. A digits
        /// count above zero pads with leading zeros to that width (longer results are kept
        /// whole); -1 or 0 gives as few digits as needed. Example: Hex(255, 4) is "00FF".
        /// </summary>
        public static string Hex(long value, int digits)
        {
            string hex = value.ToString("X", CultureInfo.InvariantCulture);
            if (digits > 0 && hex.Length < digits)
                hex = hex.PadLeft(digits, '0');
            return hex;
        }

        /// <summary>
        /// Binary digits of value, negatives as their 64-bit two's complement. Example: 5 gives
        /// "101".
        /// </summary>
        public static string DecBin(long value)
        {
            return Convert.ToString(value, 2);
        }

        /// <summary>
        /// Octal digits of value, negatives as their 64-bit two's complement. Example: 8 gives
        /// "10".
        /// </summary>
        public static string DecOct(long value)
        {
            return Convert.ToString(value, 8);
        }

        /// <summary>
        /// Reads binary digits, ignoring whitespace and underscores, up to the first other char;
        /// an optional "0b" prefix is skipped. Digits past 64 bits shift the oldest ones out.
        /// Example: "1010" gives 10.
        /// </summary>
        public static long BinDec(string text)
        {
            return ParseDigits(text, 2, "0b");
        }

        /// <summary>
        /// Reads octal digits the same way BinDec reads binary ones; an optional "0o" prefix is
        /// skipped. Example: "777" gives 511.
        /// </summary>
        public static long OctDec(string text)
        {
            return ParseDigits(text, 8, "0o");
        }

        private static long ParseDigits(string text, int numberBase, string prefix)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            string s = text.Trim();
            bool negative = s.StartsWith("-", StringComparison.Ordinal);
            if (negative)
                s = s.Substring(1);
            if (s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                s = s.Substring(prefix.Length);

            ulong result = 0;
            foreach (char c in s)
            {
                if (c == '_' || char.IsWhiteSpace(c))
                    continue;
                int digit = c - '0';
                if (digit < 0 || digit >= numberBase)
                    break;
                result = unchecked(result * (ulong)numberBase + (ulong)digit);
            }
            long value = unchecked((long)result);
            return negative ? unchecked(-value) : value;
        }

        #endregion

        #region Floating point bits

        /// <summary>
        /// The eight hex digits of the float's IEEE bits. Example: 1.0f gives "3F800000".
        /// </summary>
        public static string FHex(float value)
        {
            uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            return bits.ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The sixteen hex digits of the double's IEEE bits. Example: 1.0 gives
        /// "3FF0000000000000".
        /// </summary>
        public static string DHex(double value)
        {
            ulong bits = unchecked((ulong)BitConverter.DoubleToInt64Bits(value));
            return bits.ToString("X16", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reverses FHex; a "0x" prefix is allowed and text that is not hex gives 0.
        /// </summary>
        public static float FDec(string hex)
        {
            uint bits = (uint)ParseHexBits(hex);
            return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
        }

        /// <summary>
        /// Reverses DHex; a "0x" prefix is allowed and text that is not hex gives 0.
        /// </summary>
        public static double DDec(string hex)
        {
            return BitConverter.Int64BitsToDouble(unchecked((long)ParseHexBits(hex)));
        }

        private static ulong ParseHexBits(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return 0;

            string s = hex.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(2);
            return ulong.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulong bits)
                ? bits
                : 0;
        }

        #endregion

        #region Text

        /// <summary>
        /// Two uppercase hex digits per byte of the text: its bytes in Sputnik's text encoding,
        /// or with asBinary one byte per char (chars above 255 lose their high bits). Example:
        /// "Hi" gives "4869".
        /// </summary>
        public static string Str2Hex(string text, bool asBinary)
        {
            byte[] data = asBinary ? UBinaryUtils.RawStringToBin(text) : UBinaryUtils.StringToBin(text);
            return UBinaryUtils.BinToHexString(data, "");
        }

        /// <summary>
        /// Reverses Str2Hex with the same asBinary choice.
        /// </summary>
        public static string Hex2Str(string hex, bool asBinary)
        {
            byte[] data = UBinaryUtils.HexStringToBin(hex);
            return asBinary ? UBinaryUtils.BinToRawString(data) : UBinaryUtils.BinToString(data);
        }

        #endregion

        #region Roman numerals

        /// <summary>
        /// Roman numerals for values from 1 on; thousands beyond 3999 repeat 'M'. Zero and
        /// negatives give "". Example: 1994 gives "MCMXCIV".
        /// </summary>
        public static string DecToRom(long value)
        {
            if (value <= 0)
                return "";

            var sb = new StringBuilder();
            foreach (var (number, numeral) in RomanNumerals)
            {
                while (value >= number)
                {
                    sb.Append(numeral);
                    value -= number;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads Roman numerals of either case, subtracting a numeral that stands before a larger
        /// one. Reading stops at the first char that is not a numeral. Example: "MCMXCIV" gives
        /// 1994.
        /// </summary>
        public static long RomToDec(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            string s = text.Trim().ToUpperInvariant();
            int length = 0;
            while (length < s.Length && RomanValue(s[length]) > 0)
                length++;

            long result = 0;
            for (int i = 0; i < length; ++i)
            {
                int current = RomanValue(s[i]);
                int next = i + 1 < length ? RomanValue(s[i + 1]) : 0;
                result += current < next ? -current : current;
            }
            return result;
        }

        private static int RomanValue(char c)
        {
            switch (c)
            {
                case 'I': return 1;
                case 'V': return 5;
                case 'X': return 10;
                case 'L': return 50;
                case 'C': return 100;
                case 'D': return 500;
                case 'M': return 1000;
                default: return 0;
            }
        }

        #endregion
    }
}

using System;
using System.Numerics;
using Sputnik.LMath;
using Sputnik.LUtils;

namespace Sputnik.LString
{
    /// <summary>
    /// Direct character access to a string's own buffer, so writes through the indexer change
    /// that string object in place (every holder of the same string sees them). Reads outside the
    /// string give '\0', as if a terminator followed it; writes outside it are dropped. Callers
    /// that must not touch a shared string pass a copy.
    /// </summary>
    public sealed unsafe class UCharPtr : IDisposable
    {
        private string _str;

        public UCharPtr(string str)
        {
            _str = str ?? string.Empty;
            IsDisposed = false;
        }

        public bool IsDisposed { get; private set; }

        public char this[int index]
        {
            get
            {
                if (index < 0 || index >= _str.Length)
                {
                    return '\0';
                }

                return _str[index];
            }
            set
            {
                if (index < 0 || index >= _str.Length)
                {
                    return;
                }

                fixed (char* p = _str)
                {
                    p[index] = value;
                }
            }
        }

        /// <summary>
        /// Lets go of the string; the changes already made stay in it.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            _str = string.Empty;
        }

        /// <summary>
        /// atoi from index: skips leading white space, reads an optional sign and then decimal
        /// digits up to the first other character. No digits give 0; a value beyond the int range
        /// is clamped to it.
        /// </summary>
        public static int Atoi(UCharPtr ptr, int index)
        {
            int i = index;
            while (IsSpace(ptr[i]))
            {
                i++;
            }

            bool negative = false;
            if (ptr[i] == '+' || ptr[i] == '-')
            {
                negative = ptr[i] == '-';
                i++;
            }

            long value = 0;
            while (ptr[i] >= '0' && ptr[i] <= '9')
            {
                if (value <= int.MaxValue + 1L)
                {
                    value = value * 10 + (ptr[i] - '0');
                }

                i++;
            }

            if (negative)
            {
                value = -value;
            }

            if (value > int.MaxValue)
            {
                return int.MaxValue;
            }

            if (value < int.MinValue)
            {
                return int.MinValue;
            }

            return (int)value;
        }

        /// <summary>
        /// strtol for big integers, reading from index start: skips leading white space, reads an
        /// optional sign, then digits in the base the prefix gives: "0x" hexadecimal, "0b" binary,
        /// a leading "0" octal, else decimal. endptr receives the index just past the last digit
        /// read, or start when there were no digits (the result is then 0).
        /// </summary>
        public static UBigInt StrToB(UCharPtr ptr, int start, ref int endptr)
        {
            if (start < 0)
            {
                start = 0;
            }

            endptr = start;
            int i = start;
            while (IsSpace(ptr[i]))
            {
                i++;
            }

            bool negative = false;
            if (ptr[i] == '+' || ptr[i] == '-')
            {
                negative = ptr[i] == '-';
                i++;
            }

            // A prefix only counts when a digit of its base follows it; otherwise the "0" alone is
            // the number, as with strtol reading "0x" or "0b".
            int numBase = 10;
            if (ptr[i] == '0')
            {
                char next = char.ToLowerInvariant(ptr[i + 1]);
                if (next == 'x' && UStringUtils.AlphaNumericToDigit(ptr[i + 2]) < 16)
                {
                    numBase = 16;
                    i += 2;
                }
                else if (next == 'b' && UStringUtils.AlphaNumericToDigit(ptr[i + 2]) < 2)
                {
                    numBase = 2;
                    i += 2;
                }
                else
                {
                    numBase = 8;
                }
            }

            BigInteger value = BigInteger.Zero;
            int digits = 0;
            while (true)
            {
                int d = UStringUtils.AlphaNumericToDigit(ptr[i]);
                if (d >= numBase)
                {
                    break;
                }

                value = value * numBase + d;
                digits++;
                i++;
            }

            if (digits == 0)
            {
                return new UBigInt(BigInteger.Zero);
            }

            endptr = i;
            return new UBigInt(negative ? BigInteger.Negate(value) : value);
        }

        private static bool IsSpace(char c)
        {
            return c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\v' || c == '\f';
        }
    }
}

using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LString;
using Sputnik.UParser.LSpk;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Provides utility functions for manipulating strings.
    /// </summary>
    public static partial class UStringUtils
    {
        /// <summary>
        /// Converts a <see langword="string"/> to a <see cref="UBigInt"/> in the given base.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <param name="start">The start of the numeral in the string.</param>
        /// <param name="endptr">A pointer to the character after the converted number in the string.</param>
        /// <returns>The converted <see cref="UBigInt"/>.</returns>
        public static UBigInt StrToB(string str, int start, ref int endptr)
        {
            // The pointer wrapper is disposed as soon as the number is read, so only the returned
            // value and endptr survive this call.
            using (UCharPtr ucp = new UCharPtr(str))
            {
                UBigInt ret = UCharPtr.StrToB(ucp, start, ref endptr);
                return ret;
            }
        }

        /// <summary>
        /// Flags describing a parsed number.
        /// </summary>
        [Flags]
        public enum NumberInfo
        {
            /// <summary>
            /// The number is an integer.
            /// </summary>
            Integer = 1,

            /// <summary>
            /// the number is a long integer.
            /// </summary>
            LongInteger = 2,

            /// <summary>
            /// The number is a double.
            /// </summary>
            Double = 4,

            /// <summary>
            /// The number isn't convertible.
            /// </summary>
            Unconvertible = 16,

            /// <summary>
            /// A mask of what type of number it is.
            /// </summary>
            TypeMask = Integer | LongInteger | Double | Unconvertible,

            /// <summary>
            /// The bit flag for if it is a number.
            /// </summary>
            IsNumber = 0x40,

            /// <summary>
            /// The bit flag for if it is a hex number.
            /// </summary>
            IsHexadecimal = 0x80
        };

        /// <summary>
        /// Comparer to use to compare two strings by their length.
        /// </summary>
        private sealed class StringLengthComparer : IComparer<string>
        {
            public StringLengthComparer()
            {
            }

            public int Compare(string x, string y)
            {
                int res = x.Length - y.Length;
                if (res == 0)
                {
                    // Equal lengths fall back to ordinal order, negated so ties also sort
                    // descending, e.g. "b" comes before "a".
                    return -string.CompareOrdinal(x, y);
                }
                // Negated length difference sorts longer strings first: "abc" against "ab" gives
                // -1.
                return -res;
            }
        }
    }
}

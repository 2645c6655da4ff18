/*
 * Builds value ranges and offers small array helpers for membership tests and copying. The
 * script-value Range overloads inspect the bounds and the step, then hand off to one of four typed
 * builders: signed, unsigned, floating or character. Each builder turns the step into a positive
 * size and takes the direction from the order of the bounds, so a descending range comes from a
 * low larger than high rather than from a negative step. The remaining helpers stand alone:
 * character and byte lookups, element-by-element copies that report how many items moved, and a
 * copy of one array into another.
 */
using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LGenerics;
using Sputnik.LMarshal;
using Sputnik.LString;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of functions helpful in dealing with arrays.
    /// </summary>
    public static class UArrayUtils
    {
        /// <summary>
        /// Bounds may come in either order and the smaller one always comes first in the result, so
        /// Range('c', 'a') gives 'a', 'b', 'c'. Equal bounds give an empty array.
        /// </summary>
        public static char[] Range(char first, char second)
        {
            var ret = new UArrayManager<char>(new char[] { });
            if (first == second)
            {
                return ret.Content;
            }

            ushort i = Math.Min((ushort)first, (ushort)second);
            ushort end = Math.Max((ushort)first, (ushort)second);
            for (var x = i; x <= end; x++)
            {
                ret.Add((char)x);
            }

            return ret.Content;
        }

        /// <summary>
        /// Uses a step of one, so Range(1, 4) yields 1, 2, 3, 4.
        /// </summary>
        public static UAv Range(USv low, USv high)
        {
            return Range(low, high, new USv(1L));
        }

        public static UAv Range(USv low, USv high, USv step)
        {
            // A missing or empty-string bound is treated as zero, so a range with one blank bound
            // runs from or to 0.
            if (low == null || String.Empty.Equals((String)low))
            {
                low = new USv(0L);
            }

            if (high == null || String.Empty.Equals((String)high))
            {
                high = new USv(0L);
            }

            // Each value is converted to all three numeric forms up front, and the chosen builder
            // uses only the forms that match it.
            long cintC = step;
            ulong cuintC = step;
            double cfltC = step;

            long cintF = low;
            ulong cuintF = low;
            double cfltF = low;
            long cintE = high;
            ulong cuintE = high;
            double cfltE = high;

            var isfltSup = step.IsFloatOnly();
            var isfltF = low.IsFloatOnly();
            var isfltE = high.IsFloatOnly();

            var isnumSup = step.IsNumericOnly();
            var isnumF = low.IsNumericOnly();
            var isnumE = high.IsNumericOnly();

            // Check all data for float or double.
            if (isfltF && isnumF || isfltE && isnumE || isfltSup && isnumSup)
            {
                // One float-only numeric value among low, high or step is enough to switch the
                // whole range to doubles, so an integer pair with a floating step still yields
                // doubles.
                return RangeOfDoubles(cfltF, cfltE, cfltC);
            }

            // Check for ints instead.
            if (!isfltF && isnumF || !isfltE && isnumE)
            {
                // The signed builder is used when any of the three values has the Int64 type, and
                // the unsigned one otherwise. Only low and high decide whether this is an integer
                // range, so a numeric step with two textual bounds falls through to the character
                // range.
                if (USvType.Int64 == low.Type || USvType.Int64 == high.Type || USvType.Int64 == step.Type)
                {
                    return RangeOfInts(cintF, cintE, cintC);
                }

                return RangeOfUInts(cuintF, cuintE, cuintC);
            }

            // Ok, this is a character range:
            var strLow = (String)low;
            var strHigh = (String)high;
            // Only the first character of each bound is used, so Range("apple", "d") runs from 'a'
            // to 'd'. An empty bound yields an empty array.
            if (String.IsNullOrEmpty(strLow) || String.IsNullOrEmpty(strHigh))
            {
                return new UAv();
            }

            // The step is narrowed from long to int for the character builder.
            return RangeOfChars(strLow[0], strHigh[0], (int)cintC);
        }

        /// <summary>
        /// A zero step becomes 1 and a negative step uses its size, so the direction comes from the
        /// bounds alone. For example, (1, 10, 3) gives 1, 4, 7, 10 and (10, 1, -3) gives 10, 7, 4,
        /// 1.
        /// </summary>
        public static UAv RangeOfInts(long low, long high, long step)
        {
            if (step == 0)
            {
                step = 1;
            }

            if (step < 0)
            {
                step = -step;
            }

            var ret = new UAv();
            if (high >= low)
            {
                long ctr = 0;
                while (low <= high)
                {
                    // Results are stored at consecutive keys starting at 0, so the array is
                    // zero-based with no gaps.
                    ret.Set(ctr, new USv(low));
                    ++ctr;
                    // The gap is checked before adding (as an unsigned span, which cannot
                    // overflow), so a high near long.MaxValue ends the range instead of wrapping.
                    if (unchecked((ulong)(high - low)) < (ulong)step)
                    {
                        break;
                    }

                    low += step;
                }
            }
            else
            {
                long ctr = 0;
                while (low >= high)
                {
                    ret.Set(ctr, new USv(low));
                    ++ctr;
                    // This mirrors the ascending check and stops once the distance down to high is
                    // smaller than one step, so low can't pass below long.MinValue.
                    if (unchecked((ulong)(low - high)) < (ulong)step)
                    {
                        break;
                    }

                    low -= step;
                }
            }

            return ret;
        }

        /// <summary>
        /// Follows the same rules as RangeOfInts, except that an unsigned step can't be negative.
        /// For example, (0, 9, 4) gives 0, 4, 8: after 8 the gap of 1 is smaller than 4, so the
        /// loop ends without computing 12.
        /// </summary>
        public static UAv RangeOfUInts(ulong low, ulong high, ulong step)
        {
            if (step == 0)
            {
                step = 1;
            }

            var ret = new UAv();
            if (high >= low)
            {
                ulong ctr = 0;
                while (low <= high)
                {
                    ret.Set((long)ctr, new USv(low));
                    ++ctr;
                    // Inside this branch low never exceeds high, so the unsigned subtraction can't
                    // wrap. Checking before the addition also keeps low from overflowing near
                    // ulong.MaxValue.
                    if (high - low < step)
                    {
                        break;
                    }

                    low += step;
                }
            }
            else
            {
                ulong ctr = 0;
                while (low >= high)
                {
                    ret.Set((long)ctr, new USv(low));
                    ++ctr;
                    // In the descending branch low stays at or above high, so low - high is safe,
                    // and the check keeps low from going below zero.
                    if (low - high < step)
                    {
                        break;
                    }

                    low -= step;
                }
            }

            return ret;
        }

        /// <summary>
        /// Only a step of exactly zero, positive or negative, is smaller than Double.Epsilon, and
        /// it becomes 1. The loop adds the step until low passes high, so (0, 1, 0.25) gives 0,
        /// 0.25, 0.5, 0.75, 1. A step that isn't exact in binary gathers rounding and may land just
        /// past high, in which case high isn't produced.
        /// </summary>
        public static UAv RangeOfDoubles(double low, double high, double step)
        {
            if (Math.Abs(step - 0.0) < Double.Epsilon)
            {
                step = 1;
            }

            if (step < 0)
            {
                step = -step;
            }

            var ret = new UAv();
            if (high >= low)
            {
                double ctr = 0;
                while (low <= high)
                {
                    // ctr is a double but is cast back to long for each key, giving 0, 1, 2 and so
                    // on.
                    ret.Set((long)ctr, new USv(low));
                    ++ctr;
                    low += step;
                }
            }
            else
            {
                double ctr = 0;
                while (low >= high)
                {
                    ret.Set((long)ctr, new USv(low));
                    ++ctr;
                    low -= step;
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies the RangeOfInts rules to UTF-16 code units: ('a', 'g', 3) gives 'a', 'd', 'g'
        /// and ('g', 'a', 3) gives 'g', 'd', 'a'.
        /// </summary>
        public static UAv RangeOfChars(char low, char high, int step)
        {
            if (step == 0)
            {
                step = 1;
            }

            if (step < 0)
            {
                step = -step;
            }

            var ret = new UAv();
            if (high >= low)
            {
                long ctr = 0;
                while (low <= high)
                {
                    ret.Set(ctr, new USv(low));
                    ++ctr;
                    // As for whole numbers, the gap is checked first so '\uffff' and '\0' end
                    // the range instead of wrapping round.
                    if (high - low < step)
                    {
                        break;
                    }

                    low += (char)step;
                }
            }
            else
            {
                long count = 0;
                while (low >= high)
                {
                    ret.Set(count, new USv(low));
                    ++count;
                    if (low - high < step)
                    {
                        break;
                    }

                    low -= (char)step;
                }
            }

            return ret;
        }

        /// <summary>
        /// Inclusive test with bounds in either order, so InRange('b', 'c', 'a') is true. With
        /// equal bounds only that one character matches.
        /// </summary>
        public static bool InRange(char needle, char first, char second)
        {
            if (first == second)
            {
                return needle == first;
            }

            var tmp = needle;
            var fixedFirst = Math.Min((ushort)first, (ushort)second);
            var fixedSecond = Math.Max((ushort)first, (ushort)second);

            return tmp >= fixedFirst && tmp <= fixedSecond;
        }

        /// <summary>
        /// A null or empty haystack always reports false; otherwise any equal element gives true.
        /// </summary>
        public static bool InArray(byte needle, params byte[] haystack)
        {
            if (haystack == null || haystack.Length == 0)
            {
                return false;
            }

            return haystack.Any(c => needle == c);
        }

        /// <summary>
        /// Follows the same rule as the byte version, for characters.
        /// </summary>
        public static bool InArray(char needle, params char[] haystack)
        {
            if (haystack == null || haystack.Length == 0)
            {
                return false;
            }

            return haystack.Any(c => needle == c);
        }

        /// <summary>
        /// Copies from index 0 of both arrays.
        /// </summary>
        public static int CopyMemory<T>(T[] dest, T[] src, int size)
        {
            return CopyMemory(dest, 0, src, 0, size);
        }

        /// <summary>
        /// Copies at most size elements and stops early once any index would fall outside its
        /// array; the return is the count actually copied. With a dest of length 5, destStart 3, a
        /// src of length 10 and size 10, only 2 elements fit, so 2 is returned.
        /// </summary>
        public static int CopyMemory<T>(T[] dest, int destStart, T[] src, int srcStart, int size)
        {
            var ctr = 0;
            while (size-- > 0 && (ctr < dest.Length && ctr < src.Length &&
                                  destStart + ctr < dest.Length && srcStart + ctr < src.Length))
            {
                dest[destStart + ctr] = src[srcStart + ctr];
                ++ctr;
            }

            return ctr;
        }

        /// <summary>
        /// No bounds are checked, so the caller must make sure both pointers cover size bytes past
        /// their start offsets. The return equals size when size is positive and 0 otherwise.
        /// </summary>
        public static unsafe int CopyMemory(byte* dest, int destStart, byte* src, int srcStart, int size)
        {
            var ctr = 0;
            while (size-- > 0)
            {
                dest[destStart + ctr] = src[srcStart + ctr];
                ++ctr;
            }

            return ctr;
        }

        /// <summary>
        /// Performs the same unchecked byte-by-byte copy through UMarshalHelper reads and writes,
        /// returning the same count.
        /// </summary>
        public static int CopyMemory(IntPtr dest, int destStart, IntPtr src, int srcStart, int size)
        {
            var ctr = 0;
            while (size-- > 0)
            {
                UMarshalHelper.WriteByte(dest, UMarshalHelper.ReadByte(src, srcStart + ctr), destStart + ctr);
                ++ctr;
            }

            return ctr;
        }

        /// <summary>
        /// Copies into aryDest in place and returns that same array. A null or empty source leaves
        /// aryDest untouched and returns it as given, even if it is null. A null destination with a
        /// non-empty source returns null.
        /// </summary>
        public static T[] CopyArray<T>(T[] arySrc, T[] aryDest)
        {
            T[] ret;
            if (arySrc == null)
            {
                ret = aryDest;
            }
            else
            {
                var srcCount = arySrc.Length;
                if (srcCount == 0)
                {
                    ret = aryDest;
                }
                else
                {
                    if (aryDest == null || aryDest.Rank != arySrc.Rank)
                    {
                        return null;
                    }

                    for (var dimension = aryDest.Rank - 2; dimension >= 0; dimension--)
                    {
                        if (aryDest.GetUpperBound(dimension) != arySrc.GetUpperBound(dimension))
                        {
                            return null;
                        }
                    }

                    // At most aryDest.Length elements are copied, so copying {1, 2, 3, 4} into a
                    // two-element array gives {1, 2}.
                    if (srcCount > aryDest.Length)
                    {
                        srcCount = aryDest.Length;
                    }

                    if (arySrc.Rank > 1)
                    {
                        var rank = arySrc.Rank;
                        var srcUpperBound = arySrc.GetLength(checked(rank - 1));
                        var dstUpperBound = aryDest.GetLength(checked(rank - 1));

                        if (dstUpperBound == 0)
                        {
                            ret = aryDest;
                            return ret;
                        }

                        var rowCount = Math.Min(srcUpperBound, dstUpperBound);
                        var limit = checked(arySrc.Length / srcUpperBound - 1);
                        for (var row = 0; row <= limit; row = checked(row + 1))
                        {
                            Array.Copy(arySrc, checked(row * srcUpperBound), aryDest,
                                checked(row * dstUpperBound), rowCount);
                        }
                    }
                    else
                    {
                        // Elements are copied from index 0 of both arrays, and elements of aryDest
                        // past srcCount keep their values.
                        Array.Copy(arySrc, aryDest, srcCount);
                    }

                    ret = aryDest;
                }
            }

            return ret;
        }
    }
}

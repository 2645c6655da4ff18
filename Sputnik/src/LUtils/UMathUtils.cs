using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of math helpers: offsets into sequences, rounding, powers, bit
    /// folds and swaps, primes, hashes, number formatting and the shared random generator.
    /// </summary>
    public static class UMathUtils
    {
        /// <summary>
        /// A window into a sequence as OffsetCalc resolves it: the first index and the count of
        /// elements. When IsValid is false the other two mean nothing.
        /// </summary>
        public struct UOffsetElem
        {
            public int Start;
            public int Length;
            public bool IsValid;

            public UOffsetElem(int start, int length, bool isValid)
            {
                Start = start;
                Length = length;
                IsValid = isValid;
            }

            public static UOffsetElem Invalid => new UOffsetElem(0, 0, false);
        }

        #region Offsets

        public static UOffsetElem OffsetCalc(int size, int start)
        {
            return OffsetCalc(size, start, false, 0);
        }

        public static UOffsetElem OffsetCalc(int size, int start, int length)
        {
            return OffsetCalc(size, start, true, length);
        }

        /// <summary>
        /// Resolves start and length against a sequence of size elements. A negative start counts
        /// from the end and is clamped to 0; a start at or past the end is invalid, so an empty
        /// sequence has no valid window. Without useLength the window runs to the end. A negative
        /// length stops that many elements short of the end, and is invalid when that leaves less
        /// than nothing; a length running past the end is cut there. Example: size 10, start -4,
        /// length -1 gives start 6 and length 3.
        /// </summary>
        public static UOffsetElem OffsetCalc(int size, int start, bool useLength, int length)
        {
            if (size <= 0)
                return UOffsetElem.Invalid;

            if (start < 0)
            {
                start = size + start;
                if (start < 0)
                    start = 0;
            }

            if (start >= size)
                return UOffsetElem.Invalid;

            if (!useLength)
                return new UOffsetElem(start, size - start, true);

            if (length < 0)
            {
                length = size - start + length;
                if (length < 0)
                    return UOffsetElem.Invalid;
            }

            if (length > size - start)
                length = size - start;

            return new UOffsetElem(start, length, true);
        }

        #endregion

        #region Abs

        public static bool Abs(bool value) => value;
        public static char Abs(char value) => value;
        public static int Abs(int value) => value == int.MinValue ? int.MaxValue : Math.Abs(value);
        public static long Abs(long value) => value == long.MinValue ? long.MaxValue : Math.Abs(value);
        public static ulong Abs(ulong value) => value;
        public static UIntPtr Abs(UIntPtr value) => value;
        public static float Abs(float value) => Math.Abs(value);
        public static double Abs(double value) => Math.Abs(value);

        /// <summary>
        /// The most negative pointer value has no positive counterpart and gives the largest one.
        /// </summary>
        public static IntPtr Abs(IntPtr value)
        {
            long raw = value.ToInt64();
            if (IntPtr.Size == 4)
                return new IntPtr(raw == int.MinValue ? int.MaxValue : Math.Abs((int)raw));
            return new IntPtr(raw == long.MinValue ? long.MaxValue : Math.Abs(raw));
        }

        #endregion

        #region Trigonometry and roots

        public static double ACos(double value) => Math.Acos(value);
        public static float ACos(float value) => (float)Math.Acos(value);
        public static double ASin(double value) => Math.Asin(value);
        public static float ASin(float value) => (float)Math.Asin(value);
        public static double ATan(double value) => Math.Atan(value);
        public static float ATan(float value) => (float)Math.Atan(value);
        public static double ATan2(double y, double x) => Math.Atan2(y, x);
        public static float ATan2(float y, float x) => (float)Math.Atan2(y, x);

        public static double Sqrt(double value) => Math.Sqrt(value);
        public static double Sqrt(int value) => Math.Sqrt(value);
        public static double Sqrt(long value) => Math.Sqrt(value);
        public static double Sqrt(ulong value) => Math.Sqrt(value);

        /// <summary>
        /// 1 / sqrt(value); zero gives infinity and negatives NaN.
        /// </summary>
        public static double InvSqrt(double value) => 1.0 / Math.Sqrt(value);
        public static float InvSqrt(float value) => (float)(1.0 / Math.Sqrt(value));

        public static double Ceiling(double value) => Math.Ceiling(value);
        public static double Floor(double value) => Math.Floor(value);

        /// <summary>
        /// The remainder of x / y with the sign of x, as C's fmod gives it. Example: FMod(-7, 3) is
        /// -1.
        /// </summary>
        public static double FMod(double x, double y) => x % y;

        /// <summary>
        /// Splits value into its whole part (in intPart) and its fraction (returned), both with
        /// the sign of value, as C's modf does. Example: -2.5 gives -0.5 and -2.
        /// </summary>
        public static double ModF(double value, out double intPart)
        {
            if (double.IsInfinity(value))
            {
                intPart = value;
                return value > 0 ? 0.0 : -0.0;
            }
            intPart = Math.Truncate(value);
            return value - intPart;
        }

        public static double Distance(double a, double b) => Math.Abs(a - b);

        public static double Distance2D(double x0, double y0, double x1, double y1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static double Distance3D(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            double dz = z1 - z0;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        #endregion

        #region Powers and rounding

        public static double Pow(double value, double exponent) => Math.Pow(value, exponent);
        public static double Pow(int value, double exponent) => Math.Pow(value, exponent);
        public static double Pow(long value, double exponent) => Math.Pow(value, exponent);
        public static double Pow(ulong value, double exponent) => Math.Pow(value, exponent);
        public static double Pow(IntPtr value, double exponent) => Math.Pow(value.ToInt64(), exponent);
        public static double Pow(UIntPtr value, double exponent) => Math.Pow(value.ToUInt64(), exponent);

        /// <summary>
        /// Rounds to precision decimal places, halves away from zero; a negative precision rounds
        /// to tens, hundreds and so on. With argCount 1 (no precision given) it rounds to a whole
        /// number. Example: Round(2, 1234.5678, 2) is 1234.57 and Round(2, 1234.5, -2) is 1200.
        /// </summary>
        public static double Round(int argCount, double value, double precision)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;

            int places = argCount >= 2 ? (int)precision : 0;
            if (places >= 0)
            {
                if (places > 15)
                    return value;
                return Math.Round(value, places, MidpointRounding.AwayFromZero);
            }

            double factor = Math.Pow(10, -places);
            return Math.Round(value / factor, MidpointRounding.AwayFromZero) * factor;
        }

        /// <summary>
        /// Whole numbers only change for a negative precision, which rounds them to tens, hundreds
        /// and so on, halves away from zero. Example: Round(2, 1250, -2) is 1300.
        /// </summary>
        public static long Round(int argCount, long value, double precision)
        {
            long factor = RoundFactor(argCount, precision);
            if (factor <= 1)
                return value;

            long rest = value % factor;
            long down = value - rest;
            if (Math.Abs(rest) * 2 >= factor)
                return rest > 0 ? down + factor : down - factor;
            return down;
        }

        public static int Round(int argCount, int value, double precision)
        {
            return (int)Round(argCount, (long)value, precision);
        }

        public static ulong Round(int argCount, ulong value, double precision)
        {
            long factor = RoundFactor(argCount, precision);
            if (factor <= 1)
                return value;

            ulong uf = (ulong)factor;
            ulong rest = value % uf;
            ulong down = value - rest;
            return rest * 2 >= uf ? down + uf : down;
        }

        public static IntPtr Round(int argCount, IntPtr value, double precision)
        {
            return new IntPtr(Round(argCount, value.ToInt64(), precision));
        }

        public static UIntPtr Round(int argCount, UIntPtr value, double precision)
        {
            return new UIntPtr(Round(argCount, value.ToUInt64(), precision));
        }

        /// <summary>
        /// 10 to the power of -precision for negative precisions (up to 10^18), otherwise 1.
        /// </summary>
        private static long RoundFactor(int argCount, double precision)
        {
            if (argCount < 2 || precision >= 0)
                return 1;

            int places = Math.Min(18, -(int)precision);
            long factor = 1;
            for (int i = 0; i < places; ++i)
                factor *= 10;
            return factor;
        }

        #endregion

        #region Number tests

        public static bool IsPowerOfTwo(byte value) => value != 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(ushort value) => value != 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(int value) => value > 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(uint value) => value != 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(long value) => value > 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(ulong value) => value != 0 && (value & (value - 1)) == 0;
        public static bool IsPowerOfTwo(IntPtr value) => IsPowerOfTwo(value.ToInt64());
        public static bool IsPowerOfTwo(UIntPtr value) => IsPowerOfTwo(value.ToUInt64());
        public static bool IsPowerOfTwo(float value) => IsPowerOfTwo((double)value);

        /// <summary>
        /// Fractions count too: 0.25, 1 and 1024 are powers of two, 0 and negatives are not.
        /// </summary>
        public static bool IsPowerOfTwo(double value)
        {
            if (!(value > 0) || double.IsInfinity(value))
                return false;

            long bits = BitConverter.DoubleToInt64Bits(value);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            long exponent = (bits >> 52) & 0x7FF;
            if (exponent == 0)
                return (mantissa & (mantissa - 1)) == 0;
            return mantissa == 0;
        }

        public static bool IsPrime(bool value) => false;
        public static bool IsPrime(char value) => IsPrime((ulong)value);
        public static bool IsPrime(int value) => value > 1 && IsPrime((ulong)value);
        public static bool IsPrime(long value) => value > 1 && IsPrime((ulong)value);
        public static bool IsPrime(IntPtr value) => IsPrime(value.ToInt64());
        public static bool IsPrime(UIntPtr value) => IsPrime(value.ToUInt64());
        public static bool IsPrime(float value) => IsPrime((double)value);

        /// <summary>
        /// Only whole numbers can be prime, so 7.0 is and 7.5 is not.
        /// </summary>
        public static bool IsPrime(double value)
        {
            if (!IsFloatInteger(value) || value < 2 || value > ulong.MaxValue)
                return false;
            return IsPrime((ulong)value);
        }

        /// <summary>
        /// Deterministic Miller-Rabin test, exact for every 64-bit value.
        /// </summary>
        public static bool IsPrime(ulong value)
        {
            if (value < 2)
                return false;

            ulong[] smallPrimes = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37 };
            foreach (ulong p in smallPrimes)
            {
                if (value == p)
                    return true;
                if (value % p == 0)
                    return false;
            }

            ulong d = value - 1;
            int s = 0;
            while ((d & 1) == 0)
            {
                d >>= 1;
                s++;
            }

            foreach (ulong a in smallPrimes)
            {
                ulong x = MulPowMod(a, d, value);
                if (x == 1 || x == value - 1)
                    continue;

                bool composite = true;
                for (int r = 1; r < s; ++r)
                {
                    x = MulMod(x, x, value);
                    if (x == value - 1)
                    {
                        composite = false;
                        break;
                    }
                }
                if (composite)
                    return false;
            }
            return true;
        }

        private static ulong MulMod(ulong a, ulong b, ulong m)
        {
            return (ulong)((BigInteger)a * b % m);
        }

        private static ulong MulPowMod(ulong b, ulong e, ulong m)
        {
            return (ulong)BigInteger.ModPow(b, e, m);
        }

        /// <summary>
        /// True for finite values that are neither zero nor subnormal.
        /// </summary>
        public static bool IsNormal(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value == 0)
                return false;
            long exponent = (BitConverter.DoubleToInt64Bits(value) >> 52) & 0x7FF;
            return exponent != 0;
        }

        public static bool IsNormal(float value)
        {
            if (float.IsNaN(value) || float.IsInfinity(value) || value == 0)
                return false;
            int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
            return ((bits >> 23) & 0xFF) != 0;
        }

        /// <summary>
        /// True for finite values without a fraction, such as 3.0 or -0.0.
        /// </summary>
        public static bool IsFloatInteger(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && Math.Floor(value) == value;
        }

        public static bool IsFloatInteger(float value) => IsFloatInteger((double)value);

        /// <summary>
        /// True when the sign bit is set, so -0.0 counts as negative.
        /// </summary>
        public static bool SignBit(double value) => BitConverter.DoubleToInt64Bits(value) < 0;
        public static bool SignBit(float value) => SignBit((double)value);
        public static bool SignBit(int value) => value < 0;
        public static bool SignBit(long value) => value < 0;

        #endregion

        #region Bits

        /// <summary>
        /// Reverses the byte order, so 0x1234 becomes 0x3412. A bool is one byte and stays as it
        /// is.
        /// </summary>
        public static bool BitSwap(bool value) => value;
        public static char BitSwap(char value) => (char)BitSwap((ushort)value);
        public static ushort BitSwap(ushort value) => (ushort)((value >> 8) | (value << 8));
        public static int BitSwap(int value) => (int)BitSwap((uint)value);

        public static uint BitSwap(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00u) | ((value << 8) & 0xFF0000u) | (value << 24);
        }

        public static long BitSwap(long value) => (long)BitSwap((ulong)value);

        public static ulong BitSwap(ulong value)
        {
            return ((ulong)BitSwap((uint)value) << 32) | BitSwap((uint)(value >> 32));
        }

        public static IntPtr BitSwap(IntPtr value)
        {
            if (IntPtr.Size == 4)
                return new IntPtr(BitSwap(value.ToInt32()));
            return new IntPtr(BitSwap(value.ToInt64()));
        }

        public static UIntPtr BitSwap(UIntPtr value)
        {
            if (UIntPtr.Size == 4)
                return new UIntPtr(BitSwap(value.ToUInt32()));
            return new UIntPtr(BitSwap(value.ToUInt64()));
        }

        /// <summary>
        /// The bytes of the IEEE representation in reverse order.
        /// </summary>
        public static float BitSwap(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        public static double BitSwap(double value)
        {
            return BitConverter.Int64BitsToDouble(BitSwap(BitConverter.DoubleToInt64Bits(value)));
        }

        /// <summary>
        /// AND of every element; an empty array gives the type's zero. Floating values are folded
        /// over their IEEE bits.
        /// </summary>
        public static bool BitAnd(bool[] values) => Fold(values, (a, b) => a & b);
        public static char BitAnd(char[] values) => Fold(values, (a, b) => (char)(a & b));
        public static int BitAnd(int[] values) => Fold(values, (a, b) => a & b);
        public static long BitAnd(long[] values) => Fold(values, (a, b) => a & b);
        public static ulong BitAnd(ulong[] values) => Fold(values, (a, b) => a & b);
        public static IntPtr BitAnd(IntPtr[] values) => Fold(values, (a, b) => new IntPtr(a.ToInt64() & b.ToInt64()));
        public static UIntPtr BitAnd(UIntPtr[] values) => Fold(values, (a, b) => new UIntPtr(a.ToUInt64() & b.ToUInt64()));
        public static float BitAnd(float[] values) => Fold(values, (a, b) => FloatBits(a, b, (x, y) => x & y));
        public static double BitAnd(double[] values) => Fold(values, (a, b) => DoubleBits(a, b, (x, y) => x & y));

        public static bool BitOr(bool[] values) => Fold(values, (a, b) => a | b);
        public static char BitOr(char[] values) => Fold(values, (a, b) => (char)(a | b));
        public static int BitOr(int[] values) => Fold(values, (a, b) => a | b);
        public static long BitOr(long[] values) => Fold(values, (a, b) => a | b);
        public static ulong BitOr(ulong[] values) => Fold(values, (a, b) => a | b);
        public static IntPtr BitOr(IntPtr[] values) => Fold(values, (a, b) => new IntPtr(a.ToInt64() | b.ToInt64()));
        public static UIntPtr BitOr(UIntPtr[] values) => Fold(values, (a, b) => new UIntPtr(a.ToUInt64() | b.ToUInt64()));
        public static float BitOr(float[] values) => Fold(values, (a, b) => FloatBits(a, b, (x, y) => x | y));
        public static double BitOr(double[] values) => Fold(values, (a, b) => DoubleBits(a, b, (x, y) => x | y));

        public static bool BitXor(bool[] values) => Fold(values, (a, b) => a ^ b);
        public static char BitXor(char[] values) => Fold(values, (a, b) => (char)(a ^ b));
        public static int BitXor(int[] values) => Fold(values, (a, b) => a ^ b);
        public static long BitXor(long[] values) => Fold(values, (a, b) => a ^ b);
        public static ulong BitXor(ulong[] values) => Fold(values, (a, b) => a ^ b);
        public static IntPtr BitXor(IntPtr[] values) => Fold(values, (a, b) => new IntPtr(a.ToInt64() ^ b.ToInt64()));
        public static UIntPtr BitXor(UIntPtr[] values) => Fold(values, (a, b) => new UIntPtr(a.ToUInt64() ^ b.ToUInt64()));
        public static float BitXor(float[] values) => Fold(values, (a, b) => FloatBits(a, b, (x, y) => x ^ y));
        public static double BitXor(double[] values) => Fold(values, (a, b) => DoubleBits(a, b, (x, y) => x ^ y));

        private static T Fold<T>(T[] values, Func<T, T, T> op)
        {
            if (values == null || values.Length == 0)
                return default;

            T result = values[0];
            for (int i = 1; i < values.Length; ++i)
                result = op(result, values[i]);
            return result;
        }

        private static float FloatBits(float a, float b, Func<int, int, int> op)
        {
            int x = BitConverter.ToInt32(BitConverter.GetBytes(a), 0);
            int y = BitConverter.ToInt32(BitConverter.GetBytes(b), 0);
            return BitConverter.ToSingle(BitConverter.GetBytes(op(x, y)), 0);
        }

        private static double DoubleBits(double a, double b, Func<long, long, long> op)
        {
            return BitConverter.Int64BitsToDouble(op(BitConverter.DoubleToInt64Bits(a), BitConverter.DoubleToInt64Bits(b)));
        }

        #endregion

        #region Hashes

        /// <summary>
        /// Combines hash codes in order, so the same values in another order give another hash.
        /// </summary>
        public static int CombineHash32(params int[] hashes)
        {
            return CombineHash32((IEnumerable<int>)hashes);
        }

        public static int CombineHash32(IEnumerable<int> hashes)
        {
            unchecked
            {
                int hash = 17;
                if (hashes != null)
                {
                    foreach (int h in hashes)
                        hash = hash * 31 + h;
                }
                return hash;
            }
        }

        /// <summary>
        /// The values are hashed by content (see Hash64Of), so equal values give equal hashes
        /// from run to run.
        /// </summary>
        public static int CombineHash32(USv[] values)
        {
            var hashes = new List<int>();
            if (values != null)
            {
                foreach (USv value in values)
                    hashes.Add(Hash32Of(value));
            }
            return CombineHash32(hashes);
        }

        /// <summary>
        /// The hashes of the array's values in their order.
        /// </summary>
        public static int CombineHash32(UAv array)
        {
            var hashes = new List<int>();
            if (array != null)
            {
                foreach (var item in array.GetHash())
                    hashes.Add(Hash32Of(item.Value));
            }
            return CombineHash32(hashes);
        }

        /// <summary>
        /// FNV-1a over the hash values, in order.
        /// </summary>
        public static long CombineHash64(IEnumerable<long> hashes)
        {
            unchecked
            {
                ulong hash = 14695981039346656037uL;
                if (hashes != null)
                {
                    foreach (long h in hashes)
                    {
                        ulong value = (ulong)h;
                        for (int i = 0; i < 8; ++i)
                        {
                            hash ^= (value >> (i * 8)) & 0xFF;
                            hash *= 1099511628211uL;
                        }
                    }
                }
                return (long)hash;
            }
        }

        public static long CombineHash64(USv[] values)
        {
            var hashes = new List<long>();
            if (values != null)
            {
                foreach (USv value in values)
                    hashes.Add(Hash64Of(value));
            }
            return CombineHash64(hashes);
        }

        public static long CombineHash64(UAv array)
        {
            var hashes = new List<long>();
            if (array != null)
            {
                foreach (var item in array.GetHash())
                    hashes.Add(Hash64Of(item.Value));
            }
            return CombineHash64(hashes);
        }

        private static int Hash32Of(USv value)
        {
            long hash = Hash64Of(value);
            return unchecked((int)hash ^ (int)(hash >> 32));
        }

        /// <summary>
        /// A script value's hash by content: whole numbers, chars and bools are their value,
        /// floating values their IEEE bits, text an FNV-1a hash of its chars, arrays the combined
        /// hash of their values (nested ones opened up), and host objects their own hash
        /// (GetHash64 where provided).
        /// </summary>
        private static long Hash64Of(USv value)
        {
            if (value == null || value.IsDisposed)
                return 0;
            unchecked
            {
                switch (value.Type)
                {
                    case USvType.Bool:
                    case USvType.Char:
                    case USvType.Int64:
                    case USvType.IntPtr:
                        return value.ToInt64();
                    case USvType.UInt64:
                    case USvType.UIntPtr:
                        return (long)value.ToUInt64();
                    case USvType.Float:
                    case USvType.Double:
                        return BitConverter.DoubleToInt64Bits(value.ToDouble());
                    case USvType.String:
                        {
                            ulong hash = 14695981039346656037uL;
                            foreach (char c in value.ToString())
                            {
                                hash ^= c;
                                hash *= 1099511628211uL;
                            }
                            return (long)hash;
                        }
                    case USvType.Array:
                        {
                            // The leaves of nested arrays, so an array holding itself ends.
                            var hashes = new List<long>();
                            foreach (var item in value.GetArray().GetHashRecursive())
                                hashes.Add(Hash64Of(item.Value));
                            return CombineHash64(hashes);
                        }
                    case USvType.Binary:
                    case USvType.Object:
                        {
                            object held = value.ToObject();
                            if (held == null)
                                return 0;
                            if (held is IUProvidesHash provider)
                                return (long)provider.GetHash64();
                            return held.GetHashCode();
                        }
                    default:
                        return 0;
                }
            }
        }

        #endregion

        #region Formatting and ranges

        /// <summary>
        /// The number with precision decimals (rounded half away from zero) and thousandSep between
        /// each group of three whole digits. Example: 1234567.891 with precision 2 gives
        /// "1,234,567.89". NaN, infinities and a negative precision give null.
        /// </summary>
        public static string FormatNumber(double number, int precision = 0, string thousandSep = ",",
            string decimalSep = ".")
        {
            if (double.IsNaN(number) || double.IsInfinity(number) || precision < 0)
                return null;

            thousandSep ??= "";
            decimalSep ??= "";

            decimal value;
            try
            {
                value = Math.Round((decimal)number, Math.Min(precision, 28), MidpointRounding.AwayFromZero);
            }
            catch (OverflowException)
            {
                return null;
            }

            string digits = Math.Abs(value).ToString("F" + precision, CultureInfo.InvariantCulture);
            int dot = digits.IndexOf('.');
            string whole = dot >= 0 ? digits.Substring(0, dot) : digits;
            string fraction = dot >= 0 ? digits.Substring(dot + 1) : "";

            var sb = new StringBuilder();
            if (value < 0)
                sb.Append('-');
            for (int i = 0; i < whole.Length; ++i)
            {
                if (i > 0 && (whole.Length - i) % 3 == 0)
                    sb.Append(thousandSep);
                sb.Append(whole[i]);
            }
            if (precision > 0)
            {
                sb.Append(decimalSep);
                sb.Append(fraction);
            }
            return sb.ToString();
        }

        /// <summary>
        /// value as a percentage of total; a total of zero gives 0. Example: 25 of 200 is 12.5.
        /// </summary>
        public static double Percent(double value, double total)
        {
            if (total == 0)
                return 0;
            return value * 100.0 / total;
        }

        public static double PercentOf(double value, double total)
        {
            return Percent(value, total);
        }

        /// <summary>
        /// A random value from min to max inclusive, from the shared generator; the bounds may
        /// come in either order.
        /// </summary>
        public static int ResolveMinMax(int min, int max)
        {
            if (min > max)
                (min, max) = (max, min);
            return RandomInt32(min, max);
        }

        /// <summary>
        /// The points of a line from (x0, y0) to (x1, y1), both ends included, in the order they
        /// are drawn.
        /// </summary>
        public static List<Point> BresenhamLine(int x0, int y0, int x1, int y1)
        {
            var points = new List<Point>();
            int dx = Math.Abs(x1 - x0);
            int dy = -Math.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1;
            int sy = y0 < y1 ? 1 : -1;
            int err = dx + dy;

            while (true)
            {
                points.Add(new Point(x0, y0));
                if (x0 == x1 && y0 == y1)
                    break;

                int e2 = 2 * err;
                if (e2 >= dy)
                {
                    err += dy;
                    x0 += sx;
                }
                if (e2 <= dx)
                {
                    err += dx;
                    y0 += sy;
                }
            }
            return points;
        }

        /// <summary>
        /// Converts number, written in base fromBase, to base toBase (both 2 to 36). Digits above
        /// 9 are letters of either case on input and uppercase on output, and a leading '-' is
        /// kept. On failure wasError is set and the error text is returned instead. Example:
        /// "ff" from 16 to 2 gives "11111111".
        /// </summary>
        public static string BaseConv(string number, int fromBase, int toBase, out bool wasError)
        {
            wasError = true;
            if (fromBase < 2 || fromBase > 36)
                return "invalid source base " + fromBase.ToString(CultureInfo.InvariantCulture);
            if (toBase < 2 || toBase > 36)
                return "invalid target base " + toBase.ToString(CultureInfo.InvariantCulture);

            string text = (number ?? "").Trim();
            bool negative = false;
            if (text.StartsWith("-", StringComparison.Ordinal))
            {
                negative = true;
                text = text.Substring(1);
            }
            if (text.Length == 0)
                return "empty number";

            BigInteger value = BigInteger.Zero;
            foreach (char c in text)
            {
                int digit = UStringUtils.AlphaNumericToDigit(c);
                if (digit >= fromBase)
                    return "invalid digit '" + c + "' for base " + fromBase.ToString(CultureInfo.InvariantCulture);
                value = value * fromBase + digit;
            }

            wasError = false;
            if (value.IsZero)
                return "0";

            const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            var sb = new StringBuilder();
            while (!value.IsZero)
            {
                int digit = (int)(value % toBase);
                sb.Insert(0, digits[digit]);
                value /= toBase;
            }
            if (negative)
                sb.Insert(0, '-');
            return sb.ToString();
        }

        #endregion

        #region Random

        /// <summary>
        /// The shared generator. Take RandomLock while using it directly; the Random* methods here
        /// take it themselves.
        /// </summary>
        public static readonly UMersenneTwister Random = new UMersenneTwister(RandomSeedUInt32());

        public static readonly object RandomLock = new object();

        /// <summary>
        /// Restarts the shared generator, so the same seed repeats the same sequence.
        /// </summary>
        public static void RandomSeedSet(uint seed)
        {
            lock (RandomLock)
                Random.Seed(seed);
        }

        public static byte RandomByte() { lock (RandomLock) return Random.NextByte(); }
        public static byte RandomByte(byte max) { lock (RandomLock) return Random.NextByte(max); }
        public static byte RandomByte(byte min, byte max) { lock (RandomLock) return Random.NextByte(min, max); }

        public static sbyte RandomSByte() { lock (RandomLock) return Random.NextUnsignedByte(); }
        public static sbyte RandomSByte(sbyte max) { lock (RandomLock) return Random.NextUnsignedByte(max); }
        public static sbyte RandomSByte(sbyte min, sbyte max) { lock (RandomLock) return Random.NextUnsignedByte(min, max); }

        public static int RandomInt32() { lock (RandomLock) return Random.Next(); }
        public static int RandomInt32(int max) { lock (RandomLock) return Random.Next(max); }
        public static int RandomInt32(int min, int max) { lock (RandomLock) return Random.Next(min, max); }

        public static uint RandomUInt32() { lock (RandomLock) return Random.NextUnsigned(); }
        public static uint RandomUInt32(uint max) { lock (RandomLock) return Random.NextUnsigned(max); }
        public static uint RandomUInt32(uint min, uint max) { lock (RandomLock) return Random.NextUnsigned(min, max); }

        public static long RandomInt64() { lock (RandomLock) return Random.NextLong(); }
        public static long RandomInt64(long max) { lock (RandomLock) return Random.NextLong(max); }
        public static long RandomInt64(long min, long max) { lock (RandomLock) return Random.NextLong(min, max); }

        public static ulong RandomUInt64() { lock (RandomLock) return Random.NextUnsignedLong(); }
        public static ulong RandomUInt64(ulong max) { lock (RandomLock) return Random.NextUnsignedLong(max); }
        public static ulong RandomUInt64(ulong min, ulong max) { lock (RandomLock) return Random.NextUnsignedLong(min, max); }

        public static float RandomFloat() { lock (RandomLock) return Random.NextFloat(); }
        public static float RandomFloat(float max) { lock (RandomLock) return Random.NextFloat(max); }
        public static float RandomFloat(float min, float max) { lock (RandomLock) return Random.NextFloat(min, max); }

        public static double RandomDouble() { lock (RandomLock) return Random.NextDouble(); }
        public static double RandomDouble(double max) { lock (RandomLock) return Random.NextDouble(max); }
        public static double RandomDouble(double min, double max) { lock (RandomLock) return Random.NextDouble(min, max); }

        public static void RandomBytes(ref byte[] buffer) { lock (RandomLock) Random.NextBytes(ref buffer); }

        public static byte[] RandomBytes(int size)
        {
            if (size <= 0)
                return new byte[0];
            lock (RandomLock)
                return Random.NextBytes(size);
        }

        /// <summary>
        /// size bytes from the system's cryptographic generator, for seeds, keys and ids. They
        /// don't come from the shared generator, so seeding that doesn't repeat them.
        /// </summary>
        public static byte[] RandomSeedBytes(int size)
        {
            if (size <= 0)
                return new byte[0];

            var result = new byte[size];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(result);
            return result;
        }

        public static uint RandomSeedUInt32()
        {
            return BitConverter.ToUInt32(RandomSeedBytes(4), 0);
        }

        public static ulong RandomSeedUInt64()
        {
            return BitConverter.ToUInt64(RandomSeedBytes(8), 0);
        }

        #endregion
    }
}

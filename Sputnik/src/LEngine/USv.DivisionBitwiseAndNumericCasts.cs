/*
 * Implements division, remainder, XOR, AND, OR and the two shifts for the dynamic value type USv,
 * plus implicit conversions from USv to bool, char, the CLR integer types, pointer-sized integers,
 * float and double. Each operator revives a disposed USv operand and gives HandleVops first chance
 * at the pair. If HandleVops declines, the operator switches on the left operand's Type, computes
 * in that type's arithmetic and writes the result back into x, so the left operand is changed in
 * place and returned. Overloads taking an object wrap the right value in a temporary USv and route
 * to the USv overload. The operators read their operands through the conversions defined further
 * down, so changing a conversion changes operator results too.
 */
using System;
using System.Globalization;

using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LEngine
{
    public partial class USv : IUDisposable, IDisposable
    {
        #region Bitwise operators

        /// <summary>
        /// Divides x by x2 in place and returns x itself. The steps run in a fixed order: revive
        /// disposed operands, let HandleVops take the pair, let ConvertToDoubleOrIntIfPossible
        /// adjust x against x2, let CorrectDivideByZero settle its cases, catch an integer zero
        /// divisor, and only then divide according to x's current Type.
        /// </summary>
        public static USv operator /(USv x, USv x2)
        {
            // ReInit runs before any read of Type or Data below, for both operands.
            if (x.IsDisposed) {
                x.ReInit();
            }
            // The divisor is read through several casts below, so it is revived here as well.
            if (x2.IsDisposed) {
                x2.ReInit();
            }
            // When HandleVops reports that it dealt with the operands, x is returned at once and
            // none of the type switch runs.
            if (HandleVops(x, x2, UVops.Divide)) {
                return x;
            }
            // This runs before both zero checks, so CorrectDivideByZero and the integer test below
            // see x's type as this call leaves it.
            x.ConvertToDoubleOrIntIfPossible(x2);
            // A true result ends the operator with x as CorrectDivideByZero left it.
            if (CorrectDivideByZero(x, x2)) {
                return x;
            }
            // A divisor that CorrectDivideByZero does not check (null, an array ...)
            // and that is 0 as an integer gives the same NaN or infinity, instead of
            // failing the integer division.
            var integer = x.Type == USvType.Bool || x.Type == USvType.Char || x.Type == USvType.Int64 || x.Type == USvType.UInt64 ||
                          x.Type == USvType.IntPtr || x.Type == USvType.UIntPtr || (x.Type == USvType.String && !x.IsFloatCapable());
            // A Char dividend compares the divisor through the int conversion; every other type
            // compares it through long. The sign of the dividend picks the result: 5 / 0 gives
            // positive infinity, -3 / 0 gives negative infinity, 0 / 0 gives NaN. In each case x
            // is stored as a double through SetValueDouble.
            if (integer && (x.Type == USvType.Char ? (int)x2 : (long)x2) == 0) {
                // The dividend is read as a long even for a Bool or String x, so a string whose
                // long value is 7, divided by zero, gives positive infinity.
                var dividend = (long)x;
                x.SetValueDouble(dividend == 0 ? Double.NaN : dividend > 0 ? Double.PositiveInfinity : Double.NegativeInfinity);
                return x;
            }
            // Types without a case, such as Null, Binary, Array and Object, leave x as the earlier
            // steps left it.
            switch (x.Type) {
                case USvType.Bool: {
                    // Bool divides as 1 or 0 and stores whether the integer quotient is positive:
                    // true / 1 gives 1, so true; true / 3 gives 0, so false.
                    x.Data = ((long)x / (long)x2) > 0;
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    // The char code is divided as an int and truncated back to char, e.g. 'd'
                    // (100) / 3 gives 33, which is '!'.
                    w = (char)(w / (int)x2);
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    // Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3.
                    x_l /= (long)x2;
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    // The divisor is read through the ulong conversion, so an Int64 divisor of -1
                    // becomes 18446744073709551615, and the quotient is 0 for any dividend below
                    // that value.
                    x_l /= (ulong)x2;
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    // Pointer-sized values are divided as 64-bit integers and wrapped back in
                    // their pointer type.
                    long w = x.ToInt64();
                    w /= (long)x2;
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    ulong w = x.ToUInt64();
                    w /= (ulong)x2;
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    float x_l = (float)x;
                    // The divisor is narrowed to float before dividing. Division follows IEEE
                    // rules, so a zero divisor that reaches here gives an infinity or NaN rather
                    // than an exception.
                    x_l /= (float)x2;
                    x.Data = x_l;
                } break;
                case USvType.Double: {
                    double x_l = (double)x;
                    // Double division likewise yields an infinity or NaN for a zero divisor
                    // instead of throwing.
                    x_l /= (double)x2;
                    x.Data = x_l;
                } break;
                case USvType.String: {
                    // A string that IsFloatCapable is divided as doubles. Any other string is
                    // divided as long integers, a path the zero test above already guards. The
                    // result is stored through SetValueDouble or SetValueInt64 rather than by
                    // assigning Data, as the other cases do.
                    if (x.IsFloatCapable()) {
                        var x_fd = (double)x;
                        x_fd /= (double)x2;
                        x.SetValueDouble(x_fd);
                    }
                    else {
                        var x_fi = (long)x;
                        // e.g. a non-float string whose long value is 17, divided by 5, stores 3.
                        x_fi /= (long)x2;
                        x.SetValueInt64(x_fi);
                    }
                } break;
            }
            return x;
        }

        /// <summary>
        /// Wraps value in a temporary USv and applies the USv remainder to x, which is changed in
        /// place and returned.
        /// </summary>
        public static USv operator %(USv x, object value)
        {
            using (USv x2 = new USv(value)) {
                x %= x2;
                // Data and Type are cleared before the using block disposes x2, so disposal runs
                // on a Null value and not on the wrapped one.
                x2.Data = null;
                x2.Type = USvType.Null;
                return x;
            }
        }

        /// <summary>
        /// Applies modulo in place on x. Unlike division, there is no conversion step; an integer
        /// remainder by a divisor that is zero as an integer gives NaN, as the floating remainder
        /// by zero does.
        /// </summary>
        public static USv operator %(USv x, USv x2)
        {
            // Both operands are revived before any read, as in division.
            if (x.IsDisposed) {
                x.ReInit();
            }
            if (x2.IsDisposed) {
                x2.ReInit();
            }
            // A handled pair returns x without reaching the zero test or the switch.
            if (HandleVops(x, x2, UVops.Modulo)) {
                return x;
            }
            var integer = x.Type == USvType.Bool || x.Type == USvType.Char || x.Type == USvType.Int64 || x.Type == USvType.UInt64 ||
                          x.Type == USvType.IntPtr || x.Type == USvType.UIntPtr || (x.Type == USvType.String && !x.IsFloatCapable());
            // The dividend's sign plays no part here: 5 % 0, -5 % 0 and 0 % 0 all leave x as the
            // double NaN.
            if (integer && (x.Type == USvType.Char ? (int)x2 : (long)x2) == 0) {
                x.SetValueDouble(Double.NaN);
                return x;
            }
            switch (x.Type) {
                case USvType.Bool: {
                    // Bool keeps whether the integer remainder is positive: true % 2 is 1, so
                    // true; true % 1 is 0, so false.
                    x.Data = ((long)x % (long)x2) > 0;
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    // 'z' (122) % 10 gives 2, stored as the char with code 2.
                    w = (char)(w % (int)x2);
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    // The remainder takes the sign of the dividend: 7 % 3 gives 1, -7 % 3 gives
                    // -1, and 7 % -3 gives 1.
                    x_l %= (long)x2;
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    // The UInt64 remainder uses the ulong view of the divisor, so a negative Int64
                    // divisor is read as a very large unsigned value.
                    x_l %= (ulong)x2;
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    long w = x.ToInt64();
                    w %= (long)x2;
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    ulong w = x.ToUInt64();
                    w %= (ulong)x2;
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    float x_l = (float)x;
                    // A floating remainder keeps its fraction and the dividend's sign: 5.5 % 2
                    // gives 1.5 and -5.5 % 2 gives -1.5.
                    x_l %= (float)x2;
                    x.Data = x_l;
                } break;
                case USvType.Double: {
                    double x_l = (double)x;
                    x_l %= (double)x2;
                    x.Data = x_l;
                } break;
                case USvType.String: {
                    // The float-capable test picks a double or a long remainder, the same way
                    // division does.
                    if (x.IsFloatCapable()) {
                        var x_fd = (double)x;
                        x_fd %= (double)x2;
                        x.SetValueDouble(x_fd);
                    }
                    else {
                        var x_fi = (long)x;
                        // e.g. a non-float string whose long value is 17, taken % 5, stores 2.
                        x_fi %= (long)x2;
                        x.SetValueInt64(x_fi);
                    }
                }
                break;
            }
            return x;
        }

        /// <summary>
        /// Uses the same wrapper as the object overload of %: value is wrapped, combined into x
        /// with the USv XOR, and cleared before disposal.
        /// </summary>
        public static USv operator ^(USv x, object value)
        {
            using (USv x2 = new USv(value)) {
                x ^= x2;
                x2.Data = null;
                x2.Type = USvType.Null;
                return x;
            }
        }

        /// <summary>
        /// Applies XOR to x in place. Float, Double and String values are truncated to a long
        /// first, so only integer bits take part and any fraction is lost.
        /// </summary>
        public static USv operator ^(USv x, USv x2)
        {
            if (x.IsDisposed) {
                x.ReInit();
            }
            if (x2.IsDisposed) {
                x2.ReInit();
            }
            if (HandleVops(x, x2, UVops.Xor)) {
                return x;
            }

            // XOR needs no zero or range test. Types without a case leave x unchanged.
            switch (x.Type) {
                case USvType.Bool: {
                    // true ^ true is 0, so false; true ^ false is 1, so true; a Bool x against 3
                    // gives 1 ^ 3 = 2, so true.
                    x.Data = ((long)x ^ (long)x2) > 0;
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    // The char code is combined as an int and truncated to 16 bits, so 'a' (97) ^
                    // 32 gives 65, which is 'A'.
                    w = (char)(w ^ (int)x2);
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    x_l ^= (long)x2;
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    x_l ^= (ulong)x2;
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    // The value passes from long through IntPtr and back before the XOR, and the
                    // result is wrapped in IntPtr again.
                    IntPtr x_l = (IntPtr)x.ToInt64();
                    long w = (long)x2;
                    w ^= x_l.ToInt64();
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    UIntPtr x_l = (UIntPtr)x.ToUInt64();
                    ulong w = (ulong)x2;
                    w ^= x_l.ToUInt64();
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    // 5.7 ^ 3 becomes 5 ^ 3 = 6 and is stored as the float 6.
                    long x_l = (long)x;
                    x_l ^= (long)x2;
                    x.Data = Convert.ToSingle(x_l);
                } break;
                case USvType.Double: {
                    long x_l = (long)x;
                    x_l ^= (long)x2;
                    x.Data = Convert.ToDouble(x_l);
                } break;
                case USvType.String: {
                    // The string is read through the long conversion, so a string whose long value
                    // is 12, XORed with 10, gives 1100 ^ 1010 = 0110, i.e. 6, stored through
                    // SetValueInt64.
                    long x_l = (long)x;
                    x_l ^= (long)x2;
                    x.SetValueInt64(x_l);
                }
                break;
            }

            return x;
        }

        /// <summary>
        /// The same wrapper as the object overloads above, routed to the USv AND.
        /// </summary>
        public static USv operator &(USv x, object value)
        {
            using (USv x2 = new USv(value)) {
                x &= x2;
                x2.Data = null;
                x2.Type = USvType.Null;
                return x;
            }
        }

        /// <summary>
        /// Applies AND to x in place, with the same per-type rules as XOR: floats and strings are
        /// truncated to a long, and chars are truncated back to 16 bits.
        /// </summary>
        public static USv operator &(USv x, USv x2)
        {
            if (x.IsDisposed) {
                x.ReInit();
            }
            if (x2.IsDisposed) {
                x2.ReInit();
            }
            if (HandleVops(x, x2, UVops.And)) {
                return x;
            }
            switch (x.Type) {
                case USvType.Bool: {
                    // true & 2 is 1 & 2 = 0, so false, even though both sides are nonzero.
                    x.Data = ((long)x & (long)x2) > 0;
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    w = (char)(w & (int)x2);
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    // 6 & 3 gives 2. Negative operands use their two's-complement bits, so -1 & 5
                    // gives 5.
                    x_l &= (long)x2;
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    x_l &= (ulong)x2;
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    IntPtr x_l = (IntPtr)x.ToInt64();
                    long w = (long)x2;
                    w &= x_l.ToInt64();
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    UIntPtr x_l = (UIntPtr)x.ToUInt64();
                    ulong w = (ulong)x2;
                    w &= x_l.ToUInt64();
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    // 7.9 & 3 becomes 7 & 3 = 3, stored as the float 3.
                    long x_l = (long)x;
                    x_l &= (long)x2;
                    x.Data = Convert.ToSingle(x_l);
                } break;
                case USvType.Double: {
                    long x_l = (long)x;
                    x_l &= (long)x2;
                    x.Data = Convert.ToDouble(x_l);
                } break;
                case USvType.String: {
                    long x_l = (long)x;
                    x_l &= (long)x2;
                    x.SetValueInt64(x_l);
                }
                break;
            }
            return x;
        }

        /// <summary>
        /// The same wrapper as the object overloads above, routed to the USv OR.
        /// </summary>
        public static USv operator |(USv x, object value)
        {
            using (USv x2 = new USv(value)) {
                x |= x2;
                x2.Data = null;
                x2.Type = USvType.Null;
                return x;
            }
        }

        /// <summary>
        /// Applies OR to x in place, following the same per-type layout as AND and XOR.
        /// </summary>
        public static USv operator |(USv x, USv x2)
        {
            if (x.IsDisposed) {
                x.ReInit();
            }
            if (x2.IsDisposed) {
                x2.ReInit();
            }
            if (HandleVops(x, x2, UVops.Or)) {
                return x;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    // false | 2 gives 0 | 2 = 2, so true. The result is false only when both sides
                    // are 0 as longs.
                    x.Data = ((long)x | (long)x2) > 0;
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    w = (char)(w | (int)x2);
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    // 12 | 3 gives 15.
                    x_l |= (long)x2;
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    x_l |= (ulong)x2;
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    IntPtr x_l = (IntPtr)x.ToInt64();
                    long w = (long)x2;
                    w |= x_l.ToInt64();
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    UIntPtr x_l = (UIntPtr)x.ToUInt64();
                    ulong w = (ulong)x2;
                    w |= x_l.ToUInt64();
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    long x_l = (long)x;
                    // 2.5 | 1 becomes 2 | 1 = 3, stored as the float 3.
                    x_l |= (long)x2;
                    x.Data = Convert.ToSingle(x_l);
                } break;
                case USvType.Double: {
                    long x_l = (long)x;
                    x_l |= (long)x2;
                    x.Data = Convert.ToDouble(x_l);
                } break;
                case USvType.String: {
                    long x_l = (long)x;
                    x_l |= (long)x2;
                    x.SetValueInt64(x_l);
                }
                break;
            }
            return x;
        }

        /// <summary>
        /// Shifts x right by value bits in place. A negative count shifts left by its magnitude
        /// instead, so 8 &gt;&gt; -2 gives 32. The count is a plain int, so only x is checked for
        /// disposal.
        /// </summary>
        public static USv operator >>(USv x, int value)
        {
            if (x.IsDisposed) {
                x.ReInit();
            }
            // The count is wrapped as an Int64 USv so that HandleVops receives the same pair shape
            // as for the other operators.
            if (HandleVops(x, new USv((long)value), UVops.RightShift)) {
                return x;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    // A shift binds tighter than >, so each branch stores whether the shifted long
                    // is above zero: true >> 1 gives 0, so false; true >> -3 gives 8, so true.
                    if (value < 0) {
                        x.Data = ((long)x) << Math.Abs(value) > 0;
                    }
                    else {
                        x.Data = ((long)x) >> value > 0;
                    }
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    if (value < 0) {
                        // The char is promoted to int for the shift and truncated back to 16 bits.
                        // C# uses only the low 5 bits of an int shift count, so a count of 33 acts
                        // as 1.
                        w <<= Math.Abs(value);
                    }
                    else {
                        w >>= value;
                    }
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l <<= Math.Abs(value);
                    }
                    else {
                        // A right shift of a long is arithmetic and copies the sign bit: -8 >> 1
                        // gives -4. C# uses only the low 6 bits of the count, so a count of 64
                        // acts as 0.
                        x_l >>= value;
                    }
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    if (value < 0) {
                        x_l <<= Math.Abs(value);
                    }
                    else {
                        // UInt64 shifts are logical and fill with zeros from the left.
                        x_l >>= value;
                    }
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    IntPtr x_l = (IntPtr)x.ToInt64();
                    // The pointer value round-trips through long so that the shift works on 64
                    // bits, and the result is wrapped back in IntPtr.
                    long w = (long)x_l;
                    if (value < 0) {
                        w <<= Math.Abs(value);
                    }
                    else {
                        w >>= value;
                    }
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    UIntPtr x_l = (UIntPtr)x.ToUInt64();
                    ulong w = (ulong)x_l;
                    if (value < 0) {
                        w <<= Math.Abs(value);
                    }
                    else {
                        w >>= value;
                    }
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    // Floats are truncated to a long before shifting: 9.9 >> 1 becomes 9 >> 1 = 4,
                    // stored as the float 4.
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l <<= Math.Abs(value);
                    }
                    else {
                        x_l >>= value;
                    }
                    x.Data = Convert.ToSingle(x_l);
                } break;
                case USvType.Double: {
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l <<= Math.Abs(value);
                    }
                    else {
                        x_l >>= value;
                    }
                    x.Data = Convert.ToDouble(x_l);
                } break;
                case USvType.String: {
                    // A string is shifted as its long value and stored through SetValueInt64.
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l <<= Math.Abs(value);
                    }
                    else {
                        x_l >>= value;
                    }
                    x.SetValueInt64(x_l);
                }
                break;
            }
            return x;
        }

        /// <summary>
        /// Mirrors the right shift: a positive count shifts left, and a negative one shifts right
        /// by its magnitude, so 8 &lt;&lt; -1 gives 4.
        /// </summary>
        public static USv operator <<(USv x, int value)
        {
            if (x.IsDisposed) {
                x.ReInit();
            }
            if (HandleVops(x, new USv((long)value), UVops.LeftShift)) {
                return x;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    if (value < 0) {
                        // true << 3 gives 8, so true; true << -1 shifts right to 0, so false.
                        x.Data = ((long)x) >> Math.Abs(value) > 0;
                    }
                    else {
                        x.Data = ((long)x) << value > 0;
                    }
                } break;
                case USvType.Char: {
                    char w = (char)x;
                    if (value < 0) {
                        w >>= Math.Abs(value);
                    }
                    else {
                        // 'A' (65) << 10 is 66560 as an int; truncating to 16 bits leaves 1024.
                        w <<= value;
                    }
                    x.Data = w;
                } break;
                case USvType.Int64: {
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l >>= Math.Abs(value);
                    }
                    else {
                        // Bits shifted past bit 63 are lost, and the sign can flip: 1 << 63 gives
                        // long.MinValue.
                        x_l <<= value;
                    }
                    x.Data = x_l;
                } break;
                case USvType.UInt64: {
                    ulong x_l = (ulong)x;
                    if (value < 0) {
                        x_l >>= Math.Abs(value);
                    }
                    else {
                        x_l <<= value;
                    }
                    x.Data = x_l;
                } break;
                case USvType.IntPtr: {
                    IntPtr x_l = (IntPtr)x.ToInt64();
                    long w = (long)x_l;
                    if (value < 0) {
                        w >>= Math.Abs(value);
                    }
                    else {
                        w <<= value;
                    }
                    x.Data = (IntPtr)w;
                } break;
                case USvType.UIntPtr: {
                    UIntPtr x_l = (UIntPtr)x.ToUInt64();
                    ulong w = (ulong)x_l;
                    if (value < 0) {
                        w >>= Math.Abs(value);
                    }
                    else {
                        w <<= value;
                    }
                    x.Data = (UIntPtr)w;
                } break;
                case USvType.Float: {
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l >>= Math.Abs(value);
                    }
                    else {
                        // 1.5 << 2 becomes 1 << 2 = 4, stored as the float 4.
                        x_l <<= value;
                    }
                    x.Data = Convert.ToSingle(x_l);
                } break;
                case USvType.Double: {
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l >>= Math.Abs(value);
                    }
                    else {
                        x_l <<= value;
                    }
                    x.Data = Convert.ToDouble(x_l);
                } break;
                case USvType.String: {
                    // e.g. a string whose long value is 3, shifted left by 4, stores 48 through
                    // SetValueInt64.
                    long x_l = (long)x;
                    if (value < 0) {
                        x_l >>= Math.Abs(value);
                    }
                    else {
                        x_l <<= value;
                    }
                    x.SetValueInt64(x_l);
                }
                break;
            }
            return x;
        }

        #endregion

        #region Cast operators

        /// <summary>
        /// Gives the truth value of a USv. Signed and floating values must be above zero, so -1 and
        /// -0.5 are false, while unsigned values only need to be nonzero.
        /// </summary>
        public static implicit operator bool(USv x)
        {
            // The same null and IsNull guard opens every conversion in this region, each returning
            // its type's zero or false.
            if (x == null || x.IsNull()) {
                return false;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    return (bool)x.Data;
                }
                case USvType.Char: {
                    // Char 0 is false; any other code is true.
                    return (char)x.Data != 0;
                }
                case USvType.Int64:
                case USvType.IntPtr:
                case USvType.Binary:
                // Binary and Array follow the signed rule, using whatever ToInt64 gives for them.
                case USvType.Array: {
                    var xd = x.ToInt64();
                    if (xd > 0) {
                        return true;
                    }
                    return false;
                }
                case USvType.UInt64:
                case USvType.UIntPtr: {
                    var xd = x.ToUInt64();
                    // Unsigned values are true for any nonzero value, since they cannot be
                    // negative.
                    if (xd != 0) {
                        return true;
                    }
                    return false;
                }
                case USvType.Float: {
                    var xd = x.ToFloat();
                    // NaN compares false against zero, so a NaN value converts to false.
                    if (xd > 0) {
                        return true;
                    }
                    return false;
                }
                case USvType.Double: {
                    var xd = x.ToDouble();
                    if (xd > 0) {
                        return true;
                    }
                    return false;
                }
                case USvType.String: {
                    var xd = (string)x.Data;
                    if (String.IsNullOrEmpty(xd)) {
                        return false;
                    }
                    // A string beginning with "true" in any letter case, compared under the
                    // invariant culture, is true, so "True" and "TRUEX" both count.
                    if (xd.Length >= 4 &&
                        xd.StartsWith("true", true,
                            CultureInfo.InvariantCulture)) {
                        return true;
                    }
                    // Any other non-empty string is true only if its double conversion is above
                    // zero.
                    if ((double)x > 0) {
                        return true;
                    }
                    return false;
                }
                // Object values convert only through IUCastable. A null wrapped object, a type
                // without IUCastable, or one that declines the Bool cast all give false. Every
                // conversion below repeats this pattern for its own UCastType.
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return false;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Bool)) {
                        return false;
                    }
                    // The boxed CastTo result is unboxed, so it must actually be a bool.
                    return (bool)xcd.CastTo(UCastType.Bool);
                }
            }
            // Types without a case reach this default false.
            return false;
        }

        /// <summary>
        /// Turns a USv into a char. Every failing path returns char 0.
        /// </summary>
        public static implicit operator char(USv x)
        {
            if (x == null || x.IsNull()) {
                return (char)0;
            }

            switch (x.Type) {
                case USvType.Char: {
                    return (char)x.Data;
                }
                case USvType.Bool:
                case USvType.Int64:
                case USvType.Float:
                case USvType.Double:
                case USvType.IntPtr: {
                    // Numeric types are cast to char from ToInt64, keeping the low 16 bits in an
                    // unchecked context: 65 gives 'A', and so does 65601.
                    return (char)x.ToInt64();
                }
                case USvType.UInt64:
                case USvType.UIntPtr: {
                    // UInt64 and UIntPtr go through ToUInt64 instead, with the same 16-bit
                    // truncation.
                    return (char)x.ToUInt64();
                }
                case USvType.String: {
                    var xd = (string)x.Data;
                    // A string yields only its first character; an empty string yields char 0.
                    if (xd.Length > 0) {
                        return xd[0];
                    }
                    return (char)0;
                }
                case USvType.Binary: {
                    var xd = (UByteString)x.Data;
                    if (xd.Length > 0) {
                        // A byte string yields its first byte as a char code.
                        return (char)xd.Data[0];
                    }
                    return (char)0;
                }
                case USvType.Array: {
                    UAv xd = x.GetArray();
                    // An array yields the element stored under the key "0", itself converted to
                    // char.
                    var vxd = xd.Get("0");
                    // Casting to object makes this a reference test for a missing element,
                    // bypassing any == overload on the element's type.
                    if ((object)vxd == null) {
                        return (char)0;
                    }

                    return (char)vxd;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return (char)0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Char)) {
                        return (char)0;
                    }
                    return (char)xcd.CastTo(UCastType.Char);
                }
            }
            return (char)0;
        }

        /// <summary>
        /// Object values go through IUCastable; everything else, strings included, is read by
        /// ToUInt64 and cut to the low 8 bits, so 300 gives 44.
        /// </summary>
        public static implicit operator byte(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Byte)) {
                        return 0;
                    }
                    return (byte)xcd.CastTo(UCastType.Byte);
                }
            }
            return (byte)x.ToUInt64();
        }

        /// <summary>
        /// Non-object values are read by ToInt64 and cut to 8 bits, so 200 gives -56.
        /// </summary>
        public static implicit operator sbyte(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.SByte)) {
                        return 0;
                    }
                    return (sbyte)xcd.CastTo(UCastType.SByte);
                }
            }
            return (sbyte)x.ToInt64();
        }

        /// <summary>
        /// Non-object values keep the low 16 bits of ToInt64, so 70000 gives 4464.
        /// </summary>
        public static implicit operator short(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Int16)) {
                        return 0;
                    }
                    return (short)xcd.CastTo(UCastType.Int16);
                }
            }
            return (short)x.ToInt64();
        }

        /// <summary>
        /// Non-object values keep the low 32 bits of ToInt64, so 5000000000 gives 705032704.
        /// </summary>
        public static implicit operator int(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Int32)) {
                        return 0;
                    }
                    return (int)xcd.CastTo(UCastType.Int32);
                }
            }
            return (int)x.ToInt64();
        }

        /// <summary>
        /// Each Type is read straight from Data. The bitwise and shift operators read their
        /// operands through this conversion.
        /// </summary>
        public static implicit operator long(USv x) {
            if (x == null || x.IsNull()) {
                return 0;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    bool xd = (bool)x.Data;
                    // true gives 1 and false gives 0.
                    return xd ? 1 : 0;
                }
                case USvType.Char: {
                    // The char code widens exactly, so 'A' gives 65.
                    return (char)x.Data;
                }
                case USvType.Int64: {
                    return (long)x.Data;
                }
                case USvType.UInt64: {
                    // The bits are reinterpreted, so ulong.MaxValue gives -1.
                    return (long)(ulong)x.Data;
                }
                case USvType.IntPtr: {
                    var xd = (IntPtr)x.Data;
                    return xd.ToInt64();
                }
                case USvType.UIntPtr: {
                    var xd = (UIntPtr)x.Data;
                    return (long)xd.ToUInt64();
                }
                case USvType.Float: {
                    float xd = (float)x.Data;
                    // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
                    return (long)xd;
                }
                case USvType.Double: {
                    double xd = (double)x.Data;
                    return (long)xd;
                }
                case USvType.String: {
                    var xd = (string)x.Data;
                    return UStringUtils.StringToInt64(xd, true);
                }
                case USvType.Binary: {
                    UByteString xd = (UByteString)x.Data;
                    // A byte string converts to its length, not its contents, so a 3-byte string
                    // gives 3.
                    return xd.Length;
                }
                case USvType.Array: {
                    UAv xd = x.GetArray();
                    // An array converts to its element count.
                    return xd.Count;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Int64)) {
                        return 0;
                    }
                    // The boxed CastTo result is unboxed, so it must be a long; the other
                    // conversions have the same rule for their own type.
                    return (long)xcd.CastTo(UCastType.Int64);
                }
            }
            return 0;
        }

        /// <summary>
        /// Non-object values keep the low 16 bits of ToUInt64, so 65537 gives 1.
        /// </summary>
        public static implicit operator ushort(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.UInt16)) {
                        return 0;
                    }
                    return (ushort)xcd.CastTo(UCastType.UInt16);
                }
            }
            return (ushort)x.ToUInt64();
        }

        /// <summary>
        /// Non-object values keep the low 32 bits of ToUInt64, so 4294967297 gives 1.
        /// </summary>
        public static implicit operator uint(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }
            switch (x.Type) {
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.UInt32)) {
                        return 0;
                    }
                    return (uint)xcd.CastTo(UCastType.UInt32);
                }
            }
            return (uint)x.ToUInt64();
        }

        /// <summary>
        /// Unsigned counterpart of the long conversion, reading each Type from Data in the same
        /// way.
        /// </summary>
        public static implicit operator ulong(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    bool xd = (bool)x.Data;
                    // The uint literals widen to ulong, so true gives 1 and false gives 0.
                    return xd ? (uint)1 : (uint)0;
                }
                case USvType.Char: {
                    return (char)x.Data;
                }
                case USvType.Int64: {
                    // The bits are reinterpreted, so -1 gives 18446744073709551615.
                    return (ulong)((long)x.Data);
                }
                case USvType.UInt64: {
                    return (ulong)x.Data;
                }
                case USvType.IntPtr: {
                    var xd = (IntPtr)x.Data;
                    return (ulong)xd.ToInt64();
                }
                case USvType.UIntPtr: {
                    var xd = (UIntPtr)x.Data;
                    return xd.ToUInt64();
                }
                case USvType.Float: {
                    float xd = (float)x.Data;
                    return (ulong)xd;
                }
                case USvType.Double: {
                    double xd = (double)x.Data;
                    return (ulong)xd;
                }
                case USvType.String: {
                    var xd = (string)x.Data;
                    return UStringUtils.StringToUInt64(xd, true);
                }
                case USvType.Binary: {
                    UByteString xd = (UByteString)x.Data;
                    // Byte strings and arrays give their length and element count, as in the long
                    // conversion.
                    return (ulong)xd.Length;
                }
                case USvType.Array: {
                    UAv xd = x.GetArray();
                    return (ulong)xd.Count;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.UInt64)) {
                        return 0;
                    }
                    return (ulong)xcd.CastTo(UCastType.UInt64);
                }
            }
            return 0;
        }

        /// <summary>
        /// A stored UIntPtr is returned as it is; other non-object values go through ToUInt64.
        /// </summary>
        public static implicit operator UIntPtr(USv x)
        {
            if (x == null || x.IsNull()) {
                return UIntPtr.Zero;
            }
            switch (x.Type) {
                case USvType.UIntPtr: {
                    return (UIntPtr)x.Data;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return UIntPtr.Zero;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.UIntPtr)) {
                        return UIntPtr.Zero;
                    }
                    return (UIntPtr)xcd.CastTo(UCastType.UIntPtr);
                }
            }
            return (UIntPtr)x.ToUInt64();
        }

        /// <summary>
        /// A stored IntPtr is returned as it is; other non-object values go through ToInt64.
        /// </summary>
        public static implicit operator IntPtr(USv x)
        {
            if (x == null || x.IsNull()) {
                return IntPtr.Zero;
            }
            switch (x.Type) {
                case USvType.IntPtr: {
                    return (IntPtr)x.Data;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return IntPtr.Zero;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.IntPtr)) {
                        return IntPtr.Zero;
                    }
                    return (IntPtr)xcd.CastTo(UCastType.IntPtr);
                }
            }
            return (IntPtr)x.ToInt64();
        }

        public static implicit operator float(USv x)
        {
            if (x == null || x.IsNull()) {
                return 0;
            }

            switch (x.Type) {
                case USvType.Float: {
                    return (float)x.Data;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Float)) {
                        return 0;
                    }
                    return (float)xcd.CastTo(UCastType.Float);
                }
            }
            return (float)x.ToDouble();
        }

        /// <summary>
        /// Each Type is read from Data. Binary and Array give their length and element count, and a
        /// String is parsed by UStringUtils.StringToDouble.
        /// </summary>
        public static implicit operator double(USv x) {
            if (x == null || x.IsNull()) {
                return 0;
            }

            switch (x.Type) {
                case USvType.Bool: {
                    bool xd = (bool)x.Data;
                    // true gives 1 and false gives 0.
                    return xd ? 1 : 0;
                }
                case USvType.Char: {
                    return (char)x.Data;
                }
                case USvType.Int64: {
                    return (long)x.Data;
                }
                case USvType.UInt64: {
                    // Large ulong values round to the nearest double: ulong.MaxValue gives
                    // 18446744073709551616.
                    return (ulong)x.Data;
                }
                case USvType.IntPtr: {
                    var xd = (IntPtr)x.Data;
                    return xd.ToInt64();
                }
                case USvType.UIntPtr: {
                    var xd = (UIntPtr)x.Data;
                    return xd.ToUInt64();
                }
                case USvType.Float: {
                    // The float widens exactly, so a float 0.1 gives 0.100000001490116..., not
                    // 0.1.
                    return (float)x.Data;
                }
                case USvType.Double: {
                    return (double)x.Data;
                }
                case USvType.String: {
                    var xd = (string)x.Data;
                    return UStringUtils.StringToDouble(xd);
                }
                case USvType.Binary: {
                    UByteString xd = (UByteString)x.Data;
                    return (double)xd.Length;
                }
                case USvType.Array: {
                    UAv xd = x.GetArray();
                    return (double)xd.Count;
                }
                case USvType.Object: {
                    UOv xo = x.GetObject();
                    object xd = xo.Object();
                    if (xd == null) {
                        return 0;
                    }
                    var xcd = xd as IUCastable;
                    if (xcd == null || !xcd.IsCastable(UCastType.Double)) {
                        return 0;
                    }
                    return (double)xcd.CastTo(UCastType.Double);
                }
            }
            // Type values without a case reach this 0.
            return 0;
        }

        #endregion

    }
}

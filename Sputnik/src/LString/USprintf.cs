/*
 * Formats a printf-style format string into a UStringBuilder from USv arguments. Print walks the
 * format and copies plain characters. For each '%' it parses flags, an optional positional index,
 * width, precision, length and specifier into an ops bit word, then passes the argument to
 * PrintFormat. PrintFormat converts the argument and dispatches to PrintInteger, PrintFloat or
 * PrintString, which lay out sign, prefix, digits and fill. Binary arguments are formatted byte by
 * byte and Array arguments value by value, with optional begin, end and separator texts taken from
 * marker keys stored in the array. One UBitUnion scratch value is passed by ref through every call
 * to carry the converted argument. Each writer returns the count of characters it appended; Print
 * sums these and can store the running total through %n.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LStructs;
using Sputnik.LUtils;
using System;
using System.Globalization;

namespace Sputnik.LString
{
    /// <summary>
    /// Every member is static and the only fixed data are constants, so separate calls share
    /// nothing except the builder and arguments passed in.
    /// </summary>
    public static class USprintf
    {
        //---[ Ops Flags ]------------------------------------------------------
        private const uint OpsFlagLeftAlign = 0b000000000000000000000001;
        /// <summary>
        /// Each Ops constant is one distinct bit of the per-directive ops word built in Print: the
        /// flag bits come from '-', '+', space, '#', '0', ''', '!' and '`', OpsPrecIsGiven comes
        /// from '.', one OpsLen bit comes from the length modifier, and OpsSpecUpperCase or
        /// OpsSpecPointer come from the specifier.
        /// </summary>
        private const uint OpsFlagWithSign = 0b000000000000000000000010;
        private const uint OpsFlagExtraSpace = 0b000000000000000000000100;
        private const uint OpsFlagWithSpec = 0b000000000000000000001000;
        private const uint OpsFlagZeroPad = 0b000000000000000000010000;
        private const uint OpsPrecIsGiven = 0b000000000000000000100000;
        private const uint OpsLenMin = 0b000000000000000001000000;
        private const uint OpsLenShort = 0b000000000000000010000000;
        private const uint OpsLenLong = 0b000000000000000100000000;
        private const uint OpsLenLonglong = 0b000000000000001000000000;
        private const uint OpsLenMax = 0b000000000000010000000000;
        private const uint OpsLenSize = 0b000000000000100000000000;
        private const uint OpsLenPtrdiff = 0b000000000001000000000000;
        private const uint OpsLenLongfp = 0b000000000010000000000000;
        private const uint OpsSpecUpperCase = 0b000000000100000000000000;
        private const uint OpsSpecPointer = 0b000000001000000000000000;
        /// <summary>
        /// OpsFlagCustPad makes the character after ' replace spaces and zeros in the fill;
        /// OpsFlagCustPadLeftAlign, set by `, both left-aligns in every writer and supplies the
        /// character used for the fill on the right.
        /// </summary>
        private const uint OpsFlagCustPad = 0b000000010000000000000000;
        private const uint OpsFlagCenterAlign = 0b000000100000000000000000;
        private const uint OpsFlagCustPadLeftAlign = 0b000001000000000000000000;
        //---[ Print Prec Default ]---------------------------------------------
        private const uint PrintFPrecDefault = 6;
        //---[ Print String Null Str ]------------------------------------------
        private const string PrintSNullStr = "";

        /// <summary>
        /// These three keys mark entries of an Array argument that supply the separator, the text
        /// before each value and the text after each value; they are rebuilt on each get and
        /// matched by string equality in Print.
        /// </summary>
        public static string Sep
        {
            get
            {
                return UBinaryUtils.Bt64(UBinaryUtils.Tb64("\0SepSpr@"));
            }
        }
        public static string Begin
        {
            get
            {
                return UBinaryUtils.Bt64(UBinaryUtils.Tb64("\0BegSpr@"));
            }
        }
        public static string End
        {
            get
            {
                return UBinaryUtils.Bt64(UBinaryUtils.Tb64("\0EndSpr@"));
            }
        }

        //---[ Priv ]-------------------------------------------------
        private static void AssignInt(USv iSv, ref UBitUnion tmp, uint ops)
        {
            (tmp.Int64) = (ops & OpsLenMin) > 0 ? iSv.ToByte() : ((ops & OpsLenShort) > 0 ? iSv.ToInt16() : ((ops & OpsLenLong) > 0 ? iSv.ToInt32() : ((ops & OpsLenLonglong) > 0 ? iSv.ToInt64() : ((ops & OpsLenMax) > 0 ? iSv.ToInt64() : ((ops & OpsLenSize) > 0 ? iSv.ToInt64() : ((ops & OpsLenPtrdiff) > 0 ? iSv.ToInt64() : iSv.ToInt32()))))));
        }
        /// <summary>
        /// Same width selection as AssignInt, but into UInt64: hh gives a byte, h 16 bits, l 32
        /// bits, ll, j, z and t 64 bits, and no length modifier 32 bits, so a plain %u first goes
        /// through ToUInt32. AssignInt does the same with signed conversions into Int64.
        /// </summary>
        private static void AssignUInt(USv iSv, ref UBitUnion tmp, uint ops)
        {
            (tmp.UInt64) = (ops & OpsLenMin) > 0 ? iSv.ToByte() : ((ops & OpsLenShort) > 0 ? iSv.ToUInt16() : ((ops & OpsLenLong) > 0 ? iSv.ToUInt32() : ((ops & OpsLenLonglong) > 0 ? iSv.ToUInt64() : ((ops & OpsLenMax) > 0 ? iSv.ToUInt64() : ((ops & OpsLenSize) > 0 ? iSv.ToUInt64() : ((ops & OpsLenPtrdiff) > 0 ? iSv.ToUInt64() : iSv.ToUInt32()))))));
        }
        /// <summary>
        /// Converts by the argument's own signedness and returns that signedness as the isSigned
        /// flag for PrintInteger: 0 after an unsigned-only USv is stored in UInt64, and 1 after any
        /// other value is stored in Int64.
        /// </summary>
        private static int AssignAny(USv iSv, ref UBitUnion tmp, uint ops)
        {
            if (iSv.IsUnsignedIntegerOnly())
            {
                AssignUInt(iSv, ref tmp, ops);
                return 0;
            }

            AssignInt(iSv, ref tmp, ops);
            return 1;
        }
        /// <summary>
        /// Writes str, cut to maxLen characters when maxLen is positive (so a precision of 0 keeps
        /// the whole string), fills it to width, and returns the characters appended. Right
        /// alignment is the default, '-' or ` put the fill after the text, and '!' splits the fill
        /// around it.
        /// </summary>
        private static int PrintString(UStringBuilder output, string str, int width, int maxLen, uint ops, char customPad, char customPadLeft)
        {
            // A null or empty str is replaced by PrintSNullStr before its Length is read.
            if (string.IsNullOrEmpty(str))
            {
                str = PrintSNullStr;
            }

            int len = 0;
            int strLen = str.Length;
            maxLen = maxLen > 0 ? maxLen : strLen;
            strLen = Math.Min(maxLen, strLen);
            // pad is the fill needed to reach width; a width at or below the kept text length
            // gives 0 and no fill.
            int pad = width > strLen ? width - strLen : 0;

            //---[ Left Pad ]---------------------------------------
            if ((ops & OpsFlagLeftAlign) <= 0 && (ops & OpsFlagCustPadLeftAlign) <= 0 && (ops & OpsFlagCenterAlign) <= 0)
            {
                // In the right-aligned case, len takes the whole pad up front and the loop runs
                // pad down to 0, so the right-pad loop below adds nothing.
                len += pad;
                for (; pad > 0; pad--)
                {
                    // Fill priority on the left: the ' custom character, then '0' when
                    // zero-padding, else a space.
                    if ((ops & OpsFlagCustPad) > 0)
                    {
                        output.Append(customPad);
                    }
                    else if ((ops & OpsFlagZeroPad) > 0)
                    {
                        output.Append('0');
                    }
                    else
                    {
                        output.Append(' ');
                    }
                }
            }

            if ((ops & OpsFlagCenterAlign) > 0)
            {
                // The center split puts the smaller half first: with "abc" and width 8, pad 5
                // gives 2 fill characters before and leaves 3 for the right-pad loop.
                int left = pad / 2;
                pad -= left;
                for (int i = 0; i < left; i++)
                {
                    output.Append((ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                    len++;
                }
            }

            //---[ Buffer ]-----------------------------------------
            len += strLen;
            output.Append(str, 0, strLen);

            //---[ Right Pad ]--------------------------------------
            len += pad;
            for (; pad-- > 0;)
            {
                // The right fill uses the ` character when given, else the ' character, else a
                // space.
                output.Append((ops & OpsFlagCustPadLeftAlign) > 0 ? customPadLeft : (ops & OpsFlagCustPad) > 0 ? customPad : ' ');
            }

            return len;
        }
        /// <summary>
        /// Writes the integer held in u in base vbase with a sign or radix prefix, zero fill and
        /// space fill, and returns the characters appended. isSigned selects whether Int64 or
        /// UInt64 is read. minLen (the precision) is the minimum length of prefix plus digits, and
        /// width is the minimum length overall. u is changed, because the digit loop divides it
        /// down to zero.
        /// </summary>
        private static int PrintInteger(UStringBuilder output, ref UBitUnion u, int isSigned, int width, int minLen, uint ops, uint vbase, char customPad, char customPadLeft)
        {
            // A negative width or minimum length writes nothing and reports 0 characters.
            if (width < 0 || minLen < 0)
            {
                return 0;
            }

            int t;

            UStringBuilder tmp = new UStringBuilder();
            // Prefix precedence: '-' for a negative signed value, then '+' with the + flag, then a
            // space with the space flag (these three only for signed output). With '#' it is "0"
            // for octal or "0x"/"0X" for hex. Otherwise there is no prefix.
            string prefix = isSigned > 0 && u.Int64 < 0 ? "-" : (isSigned > 0 && (ops & OpsFlagWithSign) > 0 ? "+" : (isSigned > 0 && (ops & OpsFlagExtraSpace) > 0 ? " " : (vbase == 8 && (ops & OpsFlagWithSpec) > 0 ? "0" : (vbase == 16 && (ops & OpsFlagWithSpec) > 0 ? ((ops & OpsSpecUpperCase) > 0 ? "0X" : "0x") : ""))));
            // Pointer output keeps a lower-case "0x" even for %P, while OpsSpecUpperCase still
            // makes the hex digits upper case.
            prefix = (ops & OpsSpecPointer) > 0 ? prefix.ToLower() : prefix;
            if (isSigned > 0 && u.Int64 < 0)
            {
                // The sign is already in prefix, so only the magnitude is converted from here on.
                u.Int64 = -u.Int64;
            }

            int len = 0;
            int preLen = prefix.Length;
            // off is the letter for digit value 10. The digit loops turn t >= 10 into off + t - 10
            // once '0' is added back, so t = 11 in hex becomes 'b', or 'B' when upper case.
            int off = (ops & OpsSpecUpperCase) > 0 ? 'A' : 'a';
            if (isSigned > 0)
            {
                // Digits are produced least significant first and each is inserted at position 0;
                // the do-while writes a single "0" for a zero value. Example: 255 in base 16 gives
                // t = 15 twice, building "ff".
                do
                {
                    t = (int)(u.Int64 % vbase);
                    if (t >= 10)
                    {
                        t = t + off - 10 - '0';
                    }
                    tmp.Insert(0, (char)(t + '0'));
                    u.Int64 /= vbase;
                } while (u.Int64 > 0);
            }
            else
            {
                do
                {
                    t = (int)(u.UInt64 % vbase);
                    if (t >= 10)
                    {
                        t = t + off - 10 - '0';
                    }
                    tmp.Insert(0, (char)(t + '0'));
                    u.UInt64 /= vbase;
                } while (u.UInt64 > 0);
            }

            int strLen = tmp.Size();
            // zeroPad is the fill between prefix and digits. When the digits are shorter than
            // minLen, it tops prefix plus digits up to minLen. Otherwise, with '0' and no left
            // alignment, it tops them up to width. Example %08d of -42: digits "42", prefix "-",
            // zeroPad 8 - 2 - 1 = 5, giving "-0000042". A negative result is clamped to 0.
            int zeroPad = ((strLen < minLen) ? minLen : ((ops & OpsFlagZeroPad) > 0 && (ops & OpsFlagLeftAlign) <= 0 && (ops & OpsFlagCustPadLeftAlign) <= 0 ? width : 0)) - strLen - preLen;
            zeroPad = Math.Max(zeroPad, 0);
            // spacePad is whatever is still short of width after prefix, zero fill and digits; in
            // the %08d example it is 0.
            int spacePad = width - strLen - preLen - zeroPad;
            spacePad = Math.Max(spacePad, 0);

            //---[ Left Pad ]---------------------------------------
            if ((ops & OpsFlagLeftAlign) <= 0 && (ops & OpsFlagCustPadLeftAlign) <= 0 || (ops & OpsFlagCenterAlign) > 0)
            {
                if ((ops & OpsFlagCenterAlign) > 0)
                {
                    int left = spacePad / 2;
                    spacePad -= left;
                    for (int i = 0; i < left; i++)
                    {
                        output.Append((ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                        len++;
                    }
                }
                else
                {
                    for (len += spacePad; spacePad > 0; spacePad--)
                    {
                        output.Append((ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                    }
                }
            }

            //---[ Buffer ]-----------------------------------------
            len += preLen;
            output.Append(prefix);

            // With the ' flag, the custom character replaces '0' in the zero fill as well.
            for (len += zeroPad; zeroPad-- > 0;)
            {
                output.Append((ops & OpsFlagCustPad) > 0 ? customPad : '0');
            }

            len += strLen;
            output.Append(tmp);

            //---[ Right Pad ]--------------------------------------
            for (len += spacePad; spacePad-- > 0;)
            {
                // Left-aligned and centered output ends with the remaining fill. In the
                // right-aligned case spacePad was already used up, so nothing is added here.
                output.Append((ops & OpsFlagCustPadLeftAlign) > 0 ? customPadLeft : (ops & OpsFlagCustPad) > 0 ? customPad : ' ');
            }

            return len;
        }
        /// <summary>
        /// Formats r in base vbase in fixed (%f), exponent (%e, withExp 1) or shortened (%g,
        /// isShortened 1) notation and returns the characters appended. It returns 0 with nothing
        /// written when the precision, width or a digit check fails. It splits r into integer and
        /// fraction parts, normalizes them for the exponent forms, scales the fraction to a whole
        /// number of floatLen digits, rounds it, and then emits digits by repeated FMod and
        /// division.
        /// </summary>
        private static int PrintFloat(UStringBuilder output, double r, int width, int precision, uint ops, int vbase, int withExp, int isShortened, char customPad, char customPadLeft)
        {
            // NaN and infinities are written as words through PrintString, so width, alignment and
            // fill still apply to them.
            if (double.IsNaN(r))
            {
                return PrintString(output, "(NaN)", width, precision, ops, customPad, customPadLeft);
            }
            if (double.IsNegativeInfinity(r))
            {
                return PrintString(output, "(NegInf)", width, precision, ops, customPad, customPadLeft);
            }
            if (double.IsPositiveInfinity(r))
            {
                return PrintString(output, "(PosInf)", width, precision, ops, customPad, customPadLeft);
            }
            if (double.IsInfinity(r))
            {
                return PrintString(output, "(Inf)", width, precision, ops, customPad, customPadLeft);
            }

            if (precision < 0 || width < 0)
            {
                return 0;
            }

            UStringBuilder exponentStr = new UStringBuilder();
            UStringBuilder floatStr = new UStringBuilder();
            double exponent = 0.0f;
            int t, len, fracIdx;
            // prefix holds the sign ('-' when SignBit is set, otherwise '+' or a space according
            // to the flags) followed by "0x"/"0X" for base 16, so the sign and radix marker stay
            // together ahead of any zero fill.
            string prefix = UMathUtils.SignBit(r) ? (vbase == 16 ? ((ops & OpsSpecUpperCase) > 0 ? "-0X" : "-0x") : "-") : ((ops & OpsFlagWithSign) > 0 ? (vbase == 16 ? ((ops & OpsSpecUpperCase) > 0 ? "+0X" : "+0x") : "+") : ((ops & OpsFlagExtraSpace) > 0 ? (vbase == 16 ? ((ops & OpsSpecUpperCase) > 0 ? " 0X" : " 0x") : " ") : (vbase == 16 ? ((ops & OpsSpecUpperCase) > 0 ? "0X" : "0x") : "")));
            prefix = (ops & OpsSpecPointer) > 0 ? prefix.ToLower() : prefix;
            if (UMathUtils.SignBit(r))
            {
                r = -r;
            }

            int powLen = 0, floatLen = powLen = len = fracIdx = 0, preLen = prefix.Length;
            char off = (ops & OpsSpecUpperCase) > 0 ? 'A' : 'a';
            // Precision is the explicit value, raised to at least 1 for the shortened form;
            // without one it is 12 digits for base 16 and PrintFPrecDefault (6) for other bases.
            precision = (ops & OpsPrecIsGiven) > 0 ? (isShortened > 0 ? Math.Max(precision, 1) : precision) : (vbase == 16 ? 12 : (int)PrintFPrecDefault);
            double fracPart, intPart;
            // ModF's return is used as the fraction and its out value as the integer part; for
            // example, 12.75 gives intPart 12 and fracPart 0.75.
            fracPart = UMathUtils.ModF(r, out intPart);
            
            // Normalizes to one integer digit to find the exponent. Example 1234.5: three
            // divisions give intPart 1, fracPart .2345 and exponent 3. Example 0.0625: two
            // multiplications give intPart 6 and exponent -2.
            if (withExp > 0 || isShortened > 0)
            {
                exponent = 0.0;
                while (intPart >= vbase)
                {
                    fracPart = UMathUtils.ModF((intPart + fracPart) / vbase, out intPart);

                    exponent++;
                }

                // Comparisons against double.Epsilon, the smallest positive double, act as zero
                // tests. A value of exactly zero skips the multiply loop, which would otherwise
                // never see a non-zero integer part.
                if (Math.Abs(fracPart - 0.0) > double.Epsilon)
                {
                    while (Math.Abs(intPart - 0.0) < double.Epsilon)
                    {
                        fracPart = UMathUtils.ModF((intPart + fracPart) * vbase, out intPart);

                        exponent--;
                    }
                }

                // %g switches to exponent form when the exponent is below -4 or at least the
                // precision. Example: 1234567 at precision 6 has exponent 6 and is printed as
                // 1.23457e+06.
                if (exponent < -4 || exponent >= precision)
                {
                    withExp = 1;
                }
            }
            // The fixed form starts over from r, because the normalization above changed intPart
            // and fracPart.
            fracPart = withExp > 0 ? fracPart : UMathUtils.ModF(r, out intPart);
            // The shortened form spends part of its significant digits on the integer part (one
            // digit with an exponent, exponent + 1 without, which for 0.05 gives fraction digits
            // past the leading zeros), and what is left becomes fraction digits.
            precision -= isShortened > 0 ? (withExp > 0 ? 1 : (int)exponent + 1) : 0;

            if (precision < 0)
            {
                return 0;
            }

            // Scales the fraction one digit at a time until it is whole or precision digits have
            // been taken. Example: 0.25 at precision 6 becomes 2.5 and then 25, so floatLen is 2
            // and fracPart is 25.
            while (floatLen < precision && Math.Abs(UMathUtils.FMod(fracPart, 1.0) - 0.0) > double.Epsilon)
            {
                fracPart *= vbase;
                floatLen++;
            }
            // Math.Round uses round-half-to-even by default, so an exact half rounds to even:
            // 0.125 at 2 digits becomes 12.5 and then 12. At precision 0 the integer part is
            // rounded from intPart + fracPart, so 2.5 gives 2.
            fracPart = Math.Round(fracPart);
            // Rounding can give vbase^floatLen, as when 0.996 at 2 digits becomes 100. That
            // carries 1 into the integer part, and the fraction is then cleared (no fraction
            // digits are left, so the shortened form prints none and the others pad with zeros).
            intPart = precision > 0 ? ((Math.Abs(fracPart - Math.Pow(vbase, floatLen)) > double.Epsilon) ? intPart : intPart + 1.0) : Math.Round(intPart + fracPart);
            if (Math.Abs(fracPart - Math.Pow(vbase, floatLen)) <= double.Epsilon)
            {
                fracPart = 0;
                floatLen = 0;
            }
            // The shortened form drops the trailing zeros rounding leaves ("1.10000" is "1.1"),
            // unless '#' asks to keep them.
            while (isShortened > 0 && (ops & OpsFlagWithSpec) <= 0 && floatLen > 0 && UMathUtils.FMod(fracPart, vbase) == 0)
            {
                fracPart /= vbase;
                floatLen--;
            }
            // A carry can leave two integer digits in exponent form. For example, 9.9999996 with
            // %e rounds to intPart 10; one division gives intPart 1 and exponent 1, printed as
            // 1.000000e+01.
            if (withExp > 0 && intPart >= vbase)
            {
                fracPart = UMathUtils.ModF((intPart + fracPart) / vbase, out intPart);
                exponent++;
            }

            //---[ Create Exponent Str ]----------------------------
            if (withExp > 0)
            {
                // Exponent digits come least significant first. A single base-10 digit is padded
                // to two, then the sign and 'e'/'E' ('p'/'P' for base 16) go in front, so exponent
                // 6 gives "e+06".
                do
                {
                    t = (int)UMathUtils.FMod(Math.Abs(exponent), vbase);
                    // Nothing has been appended to output before this point, so this early return
                    // and the matching checks in the digit loops below leave output unchanged.
                    if (t < 0 || t >= vbase)
                    {
                        return 0;
                    }
                    if (t >= 10)
                    {
                        t = t + off - 10 - '0';
                    }
                    exponentStr.Insert(0, (char)(t + '0'));

                    UMathUtils.ModF(exponent / vbase, out exponent);

                } while (Math.Abs(exponent - 0.0) > double.Epsilon);

                if (exponentStr.Size() == 1 && vbase != 16)
                    exponentStr.Insert(0, '0');
                
                exponentStr.Insert(0, UMathUtils.SignBit(exponent) ? '-' : '+');
                exponentStr.Insert(0, vbase == 16 ? ((ops & OpsSpecUpperCase) > 0 ? 'P' : 'p') : ((ops & OpsSpecUpperCase) > 0 ? 'E' : 'e'));
            }

            //---[ Create Float Str ]-------------------------------
            for (; fracIdx < floatLen; fracIdx++)
            {
                // Fraction digits are taken from the scaled whole number fracPart, least
                // significant first, so leading zeros survive: 0.0625 gives fracPart 625 with
                // floatLen 4, which is emitted as "0625".
                t = (int)UMathUtils.FMod(fracPart, vbase);
                if (t < 0 || t >= vbase)
                {
                    return 0;
                }
                if (t >= 10)
                {
                    t = t + off - 10 - '0';
                }
                floatStr.Insert(0, (char)(t + '0'));

                UMathUtils.ModF(fracPart / vbase, out fracPart);
            }

            // The point is written for %f or %e with a positive precision, whenever fraction
            // digits remain, or always with '#'. So %.0f prints no point, and %g of 2.0 prints
            // just "2".
            if (precision > 0 && isShortened <= 0 || (floatLen > 0 || (ops & OpsFlagWithSpec) > 0))
                floatStr.Insert(0, '.');

            // The integer part is emitted the same way; the do-while writes "0" for a zero integer
            // part.
            do
            {
                t = (int)UMathUtils.FMod(intPart, vbase);
                if (t < 0 || t >= vbase)
                {
                    return 0;
                }
                if (t >= 10)
                {
                    t = t + off - 10 - '0';
                }
                floatStr.Insert(0, (char)(t + '0'));

                UMathUtils.ModF(intPart / vbase, out intPart);

            } while (Math.Abs(intPart - 0.0) > double.Epsilon);

            int strLen = floatStr.Size();

            powLen = exponentStr.Size();
            
            // floatpLen is the number of trailing zeros the fixed and exponent forms add after the
            // digits. For %f of 0.25, floatLen is 2 against precision 6, so four zeros give
            // "0.250000". The shortened form adds none.
            int floatpLen = isShortened > 0 ? 0 : precision - floatLen;
            int spacePad = Math.Max(width - preLen - strLen - floatpLen - powLen, 0);

            //---[ Left Pad ]---------------------------------------
            if ((ops & (OpsFlagLeftAlign | OpsFlagZeroPad | OpsFlagCenterAlign | OpsFlagCustPad | OpsFlagCustPadLeftAlign)) <= 0)
            {
                // Plain right alignment puts spaces before the prefix; with '0' or ', the fill
                // goes after the prefix further down instead.
                for (len += spacePad; spacePad-- > 0;)
                {
                    output.Append((ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                }
            }

            // Centering puts the smaller half of the fill before the prefix and leaves the rest
            // for the right-pad loop.
            if ((ops & OpsFlagCenterAlign) > 0)
            {
                int left = spacePad / 2;
                spacePad -= left;
                for (int i = 0; i < left; i++)
                {
                    output.Append((ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                    len++;
                }
            }

            //---[ Buffer ]-----------------------------------------
            len += preLen;
            output.Append(prefix);

            // Zero or custom fill goes between prefix and digits when right-aligned, so %+08.2f of
            // 3.14159 gives "+0003.14".
            if ((ops & OpsFlagZeroPad) > 0 || (ops & OpsFlagCustPad) > 0)
            {
                if ((ops & (OpsFlagLeftAlign | OpsFlagCustPadLeftAlign | OpsFlagCenterAlign)) <= 0)
                {
                    for (len += spacePad; spacePad-- > 0;)
                    {
                        output.Append((ops & OpsFlagCustPad) > 0 ? customPad : '0');
                    }
                }
            }

            len += strLen;
            output.Append(floatStr);

            len += floatpLen;
            for (; floatpLen-- > 0;)
            {
                output.Append((ops & OpsFlagCustPad) > 0 ? customPad : '0');
            }

            len += powLen;
            output.Append(exponentStr);

            //---[ Right Pad ]--------------------------------------
            if ((ops & (OpsFlagLeftAlign | OpsFlagCustPadLeftAlign | OpsFlagCenterAlign)) > 0)
            {
                for (len += spacePad; spacePad-- > 0;)
                {
                    output.Append((ops & OpsFlagCustPadLeftAlign) > 0 ? customPadLeft : (ops & OpsFlagCustPad) > 0 ? customPad : ' ');
                }
            }

            exponentStr.Dispose(); floatStr.Dispose();
            exponentStr = null; floatStr = null;

            return len;
        }
        /// <summary>
        /// Converts one argument for a single specifier and hands it to the matching writer,
        /// returning the characters appended. It returns -1 for a combination it refuses (an L
        /// length with %a/%A, or with a float or double under %V), so that Print can echo the
        /// directive as written. tmp carries the converted value into the writer.
        /// </summary>
        private static int PrintFormat(UStringBuilder output, USv iSv, ref UBitUnion tmp, char format, int width, int precision, uint ops, char customPad, char customPadLeft)
        {
            int len = 0;

            switch (format)
            {
                case 'D':
                    {
                        // 'D' and 'U' act like %d and %u with the ll length forced, so the full
                        // 64-bit value is printed.
                        if ((ops & OpsLenLonglong) <= 0)
                        {
                            ops |= OpsLenLonglong;
                        }
                        AssignInt(iSv, ref tmp, ops);
                        len += PrintInteger(output, ref tmp, 1, width, precision, ops, 10, customPad, customPadLeft);
                        break;
                    }
                case 'U':
                    {
                        if ((ops & OpsLenLonglong) <= 0)
                        {
                            ops |= OpsLenLonglong;
                        }
                        AssignUInt(iSv, ref tmp, ops);
                        len += PrintInteger(output, ref tmp, 0, width, precision, ops, 10, customPad, customPadLeft);
                        break;
                    }
                case 'P':
                case 'p':
                    {
                        // Pointers are printed in hexadecimal: the base argument is
                        // OpsFlagZeroPad, whose value is 16. minLen is two digits per pointer byte
                        // plus two for "0x", so on a 64-bit process the output is "0x" followed by
                        // 16 zero-filled digits.
                        uint bo = ops | OpsSpecPointer | OpsFlagZeroPad | OpsFlagWithSpec;
                        if (iSv.IsUnsignedIntegerOnly())
                        {
                            tmp.UInt64 = iSv.ToUIntPtr().ToUInt64();
                            len += PrintInteger(output, ref tmp, 0, width, IntPtr.Size * 2 + 2, bo, OpsFlagZeroPad, customPad, customPadLeft);
                        }
                        else
                        {
                            tmp.Int64 = iSv.ToIntPtr().ToInt64();
                            len += PrintInteger(output, ref tmp, 1, width, IntPtr.Size * 2 + 2, bo, OpsFlagZeroPad, customPad, customPadLeft);
                        }
                        break;
                    }
                case 'd':
                case 'i':
                    // %d and %i use the width chosen by the length modifier in AssignInt, which is
                    // 32 bits when none is given.
                    AssignInt(iSv, ref tmp, ops);
                    len += PrintInteger(output, ref tmp, 1, width, precision, ops, 10, customPad, customPadLeft);
                    break;
                case 'X':
                case 'o':
                case 'u':
                case 'x':
                    {
                        // 'u' uses base 10, 'o' base 8, and 'x'/'X' base 16; the case of hex
                        // letters comes from OpsSpecUpperCase, which Print sets from the
                        // specifier.
                        uint bo = format == 'u' ? 10u : format == 'o' ? 8u : 16u;
                        AssignUInt(iSv, ref tmp, ops);
                        len += PrintInteger(output, ref tmp, 0, width, precision, ops, bo, customPad, customPadLeft);
                        break;
                    }
                case 'b':
                    {
                        // A float-only value is printed as its 32-bit pattern: its bytes are read
                        // back as an Int32 and wrapped in a USv as a long. Other values go through
                        // AssignAny, so the value's own signedness decides whether a leading '-'
                        // can appear.
                        if (iSv.IsFloatOnly())
                        {
                            USv t = new USv((long)UBitConverter.ToInt32(UBitConverter.GetBytes(iSv.ToFloat()), 0));
                            int be = AssignAny(t, ref tmp, ops);
                            len += PrintInteger(output, ref tmp, be, width, precision, ops, 2, customPad, customPadLeft);
                        }
                        else
                        {
                            int be = AssignAny(iSv, ref tmp, ops);
                            len += PrintInteger(output, ref tmp, be, width, precision, ops, 2, customPad, customPadLeft);
                        }
                        break;
                    }
                case 'B':
                    {
                        // 'B' is the 64-bit counterpart of 'b': ll is forced, and a float-only
                        // value is printed as the bit pattern of its double conversion.
                        if (iSv.IsFloatOnly())
                        {
                            if ((ops & OpsLenLonglong) <= 0)
                            {
                                ops |= OpsLenLonglong;
                            }
                            USv t = new USv(UBitConverter.ToInt64(UBitConverter.GetBytes(iSv.ToDouble()), 0));
                            int be = AssignAny(t, ref tmp, ops);
                            len += PrintInteger(output, ref tmp, be, width, precision, ops, 2, customPad, customPadLeft);
                        }
                        else
                        {
                            if ((ops & OpsLenLonglong) <= 0)
                            {
                                ops |= OpsLenLonglong;
                            }
                            int be = AssignAny(iSv, ref tmp, ops);
                            len += PrintInteger(output, ref tmp, be, width, precision, ops, 2, customPad, customPadLeft);
                        }
                        break;
                    }
                case 'A':
                case 'a':
                    {
                        // %a prints the raw bits in hexadecimal (base argument OpsFlagZeroPad,
                        // value 16) rather than a hex float: with l, the 64 bits of the double;
                        // otherwise, the 32 bits of the float. An L length is refused with -1.
                        if ((ops & OpsLenLongfp) > 0)
                        {
                            return -1;
                        }
                        if ((ops & OpsLenLong) > 0)
                        {
                            tmp.UInt64 = UBitConverter.ToUInt64(UBitConverter.GetBytes(iSv.ToDouble()), 0);
                            len += PrintInteger(output, ref tmp, 0, width, precision, ops, OpsFlagZeroPad, customPad, customPadLeft);
                        }
                        else
                        {
                            tmp.UInt64 = UBitConverter.ToUInt32(UBitConverter.GetBytes(iSv.ToFloat()), 0);
                            len += PrintInteger(output, ref tmp, 0, width, precision, ops, OpsFlagZeroPad, customPad, customPadLeft);
                        }
                        break;
                    }
                case 'E':
                case 'F':
                case 'G':
                case 'e':
                case 'f':
                case 'g':
                    {
                        // The exponent and shortened modes come from the lower-cased specifier;
                        // the case of the letter only acts through OpsSpecUpperCase. With l, the
                        // value is narrowed through ToFloat first.
                        int withExp = (char.ToLower(format) == 'e' || char.ToLower(format) == 'a') ? 1 : 0;
                        int isShortened = char.ToLower(format) == 'g' ? 1 : 0;
                        tmp.Double = (ops & OpsLenLong) > 0 ? iSv.ToFloat() : iSv.ToDouble();
                        // This is an exact zero test, because double.Epsilon is the smallest
                        // positive double. %g of zero is written as the integer 0 through
                        // PrintInteger, bypassing PrintFloat's normalization.
                        if (Math.Abs(tmp.Double - 0.0) < double.Epsilon && isShortened == 1)
                        {
                            tmp.Int64 = 0;
                            len += PrintInteger(output, ref tmp, 1, width, precision, ops, 10, customPad, customPadLeft);
                        }
                        else
                        {
                            len += PrintFloat(output, tmp.Double, width, precision, ops, 10, withExp, isShortened, customPad, customPadLeft);
                        }
                        break;
                    }
                case 'c':
                    {
                        // 'c' keeps only the low 8 bits of the character through the byte cast,
                        // while 'C' uses the full char.
                        tmp.String = ((char)(byte)iSv.ToChar()).ToString(CultureInfo.InvariantCulture);
                        len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                        break;
                    }
                case 'C':
                    {
                        tmp.String = iSv.ToChar().ToString(CultureInfo.InvariantCulture);
                        len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                        break;
                    }
                case 's':
                    {
                        tmp.String = iSv.ToString();
                        len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                        break;
                    }
                case 'V':
                    {
                        // 'V' picks the writer from the value's runtime type: integers in base 10
                        // with their signedness, floats and doubles in the shortened %g form, and
                        // chars, bools, errors, strings and objects as text. Null prints
                        // PrintSNullStr, and any other type writes nothing and adds 0.
                        switch (iSv.Type)
                        {
                            case USvType.Char:
                                tmp.String = iSv.ToChar().ToString(CultureInfo.InvariantCulture);
                                len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                                break;
                            case USvType.Null:
                                len += PrintString(output, PrintSNullStr, width, precision, ops, customPad, customPadLeft);
                                break;
                            case USvType.Bool:
                                tmp.String = iSv.ToString();
                                len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                                break;
                            case USvType.Int64:
                                tmp.Int64 = iSv.ToInt64();
                                len += PrintInteger(output, ref tmp, 1, width, precision, ops, 10, customPad, customPadLeft);
                                break;
                            case USvType.UInt64:
                                tmp.UInt64 = iSv.ToUInt64();
                                len += PrintInteger(output, ref tmp, 0, width, precision, ops, 10, customPad, customPadLeft);
                                break;
                            case USvType.Float:
                                if ((ops & OpsLenLongfp) > 0)
                                {
                                    return -1;
                                }
                                tmp.Double = iSv.ToFloat();
                                len += PrintFloat(output, tmp.Double, width, precision, ops, 10, 0, 1, customPad, customPadLeft);
                                break;
                            case USvType.Double:
                                if ((ops & OpsLenLongfp) > 0)
                                {
                                    return -1;
                                }
                                tmp.Double = iSv.ToDouble();
                                len += PrintFloat(output, tmp.Double, width, precision, ops, 10, 0, 1, customPad, customPadLeft);
                                break;
                            case USvType.Error:
                            case USvType.String:
                            case USvType.Object:
                                tmp.String = iSv.ToString();
                                len += PrintString(output, tmp.String, width, precision, ops, customPad, customPadLeft);
                                break;
                            default:
                                break;
                        }
                        break;
                    }
            }

            return len;
        }
        //---[ Pub ]------------------------------------------------
        public static int Print(UStringBuilder output, string fmt, params USv[] args)
        {
            int bufIdx;

            // Copies fmt to output one character at a time, expanding each directive against args
            // in order, and returns the number of characters appended. Running out of arguments
            // for '*', for a value or for %n ends the call at once with the count so far, leaving
            // the rest of fmt unwritten.
            using (UCharPtr buffer = new UCharPtr(fmt))
            {
                int ai = 0;

                // One scratch union is reused by every conversion; each PrintFormat path sets the
                // field it reads before using it.
                UBitUnion tmp = new UBitUnion
                {
                    Double = 0,
                    UInt64 = 0,
                    Int64 = 0
                };
                int len = 0;

                // wt holds the sequential argument index saved by a positional "N^" directive, or
                // -1 when none is pending. fs marks the '%' so that a directive which cannot be
                // printed can be echoed.
                int fs, w, p, wt = -1;
                uint ops;
                char customPadChar, customPadLeftChar;
                for (bufIdx = 0; bufIdx < fmt.Length; bufIdx++)
                {
                    fs = bufIdx;
                    // A positional directive borrowed ai for its own argument, and at the next
                    // format character the saved sequential index comes back. Example: "%2^s %s"
                    // with a and b prints b for the first directive, then ai returns to 0 and the
                    // second prints a.
                    if (wt != -1)
                    {
                        ai = wt;
                        wt = -1;
                    }

                    if (buffer[bufIdx] != '%')
                    {
                        len++;
                        output.Append(buffer[bufIdx]);

                        continue;
                    }

                    ops = 0;
                    customPadChar = '\0';
                    customPadLeftChar = '\0';
                    // In the flag loop, each recognized flag character ORs in a bit and the loop
                    // moves on; the first other character ends the loop and stays at bufIdx for
                    // the width parser.
                    while (++bufIdx < fmt.Length)
                    {
                        int aim = 0;
                        // A run of digits followed by '^' is a 1-based positional argument index,
                        // and aim is that index minus one. Digits not followed by '^' stay in
                        // place, so a leading '0' still registers as the zero flag and the rest is
                        // read as width, as in "%05d".
                        if (char.IsDigit(buffer[bufIdx]))
                        {
                            aim = (int)UCharPtr.Atoi(buffer, bufIdx) - 1;
                            int i = 0;
                            for (; char.IsDigit(buffer[bufIdx + i]); i++)
                            { }
                            if (buffer[bufIdx + i] == '^')
                            {
                                bufIdx += i;
                            }
                        }

                        switch (buffer[bufIdx])
                        {
                            case '^':
                                {
                                    wt = ai; ai = aim;

                                    continue;
                                }
                            case '!':
                                {
                                    ops |= OpsFlagCenterAlign;

                                    continue;
                                }
                            case '-':
                                {
                                    ops |= OpsFlagLeftAlign;

                                    continue;
                                }
                            case '+':
                                {
                                    ops |= OpsFlagWithSign;

                                    continue;
                                }
                            case ' ':
                                {
                                    ops |= OpsFlagExtraSpace;

                                    continue;
                                }
                            case '#':
                                {
                                    ops |= OpsFlagWithSpec;

                                    continue;
                                }
                            case '0':
                                {
                                    ops |= OpsFlagZeroPad;

                                    continue;
                                }
                            case '\'':
                                {
                                    // The character after ' is taken as the custom fill and the
                                    // one after ` as the right-side fill; each is consumed
                                    // whatever it is, even '%' or a digit.
                                    ops |= OpsFlagCustPad;
                                    bufIdx++;
                                    customPadChar = buffer[bufIdx];

                                    continue;
                                }
                            case '`':
                                {
                                    ops |= OpsFlagCustPadLeftAlign;
                                    bufIdx++;
                                    customPadLeftChar = buffer[bufIdx];
                                    
                                    continue;
                                }
                        }
                        break;
                    }

                    //---[ Width ]------------------------------------
                    if (buffer[bufIdx] == '*')
                    {
                        // '*' takes the width from the next argument; a negative width turns on
                        // left alignment and uses its magnitude.
                        if (ai >= args.Length)
                        {
                            return len;
                        }

                        w = (int)args[ai]; ai++;
                        bufIdx++;

                        if (w < 0 && (ops & OpsFlagLeftAlign) <= 0)
                        {
                            ops |= OpsFlagLeftAlign;
                            w = Math.Abs(w);
                        }
                    }
                    else
                    {
                        w = UCharPtr.Atoi(buffer, bufIdx);
                        for (; char.IsDigit(buffer[bufIdx]); bufIdx++) ;
                    }
                    // When '-' was already given, a negative '*' width is not flipped and ends up
                    // as 0 here.
                    w = Math.Max(w, 0);

                    //---[ Precision ]--------------------------------
                    ops |= (uint)(buffer[bufIdx] == '.' ? OpsPrecIsGiven : 0);
                    // A '.' sets OpsPrecIsGiven, and the precision is then read from digits, or
                    // from the next argument for '*'.
                    if (buffer[bufIdx] == '.')
                    {
                        if (bufIdx++ > 0 && buffer[bufIdx] == '*')
                        {
                            if (ai >= args.Length)
                            {
                                return len;
                            }

                            p = (int)args[ai]; ai++;
                            bufIdx++;
                        }
                        else
                        {
                            p = UCharPtr.Atoi(buffer, bufIdx);
                            for (; char.IsDigit(buffer[bufIdx]); bufIdx++) ;
                        }
                    }
                    else
                    {
                        p = UCharPtr.Atoi(buffer, bufIdx);
                        for (; char.IsDigit(buffer[bufIdx]); bufIdx++) ;
                    }

                    // A negative precision counts as no precision at all, so defaults such as six
                    // fraction digits apply again.
                    if (p < 0)
                    {
                        p = 0;

                        ops &= ~OpsPrecIsGiven;
                    }

                    //---[ Length ]-----------------------------------
                    switch (buffer[bufIdx])
                    {
                        case 'h':
                            {
                                bufIdx++;
                                // 'h' alone gives OpsLenShort and "hh" gives OpsLenMin; the second
                                // letter is consumed only for the doubled form, and 'l'/"ll" below
                                // work the same way.
                                ops |= (uint)(buffer[bufIdx] != 'h' ? OpsLenShort : OpsLenMin);
                                if ((ops & OpsLenMin) > 0)
                                {
                                    bufIdx++;
                                }

                                break;
                            }
                        case 'l':
                            {
                                bufIdx++;
                                ops |= (uint)(buffer[bufIdx] != 'l' ? OpsLenLong : OpsLenLonglong);
                                if ((ops & OpsLenLonglong) > 0)
                                {
                                    bufIdx++;
                                }

                                break;
                            }
                        case 'j':
                            {
                                // j, z and t all lead to 64-bit conversions in AssignInt and
                                // AssignUInt; L matters only for the float refusals in
                                // PrintFormat.
                                ops |= OpsLenMax;
                                bufIdx++;

                                break;
                            }
                        case 'z':
                            {
                                ops |= OpsLenSize;
                                bufIdx++;

                                break;
                            }
                        case 't':
                            {
                                ops |= OpsLenPtrdiff;
                                bufIdx++;

                                break;
                            }
                        case 'L':
                            {
                                ops |= OpsLenLongfp;
                                bufIdx++;

                                break;
                            }
                    }

                    //---[ Specifier ]--------------------------------
                    ops |= (uint)(char.IsUpper(buffer[bufIdx]) ? OpsSpecUpperCase : 0);
                    // printRaw is set when a directive cannot be printed; the characters from the
                    // '%' through the current one are then copied out as written.
                    bool printRaw = false;
                    switch (buffer[bufIdx])
                    {
                        case 'D':
                        case 'U':
                        case 'P':
                        case 'p':
                        case 'S':
                        case 'd':
                        case 'i':
                        case 'X':
                        case 'o':
                        case 'u':
                        case 'x':
                        case 'b':
                        case 'B':
                        case 'E':
                        case 'F':
                        case 'G':
                        case 'e':
                        case 'f':
                        case 'g':
                        case 'A':
                        case 'a':
                        case 'c':
                        case 'C':
                        case 's':
                        case 'V':
                            {
                                // A value specifier with no argument left ends formatting here.
                                if (ai >= args.Length)
                                {
                                    return len;
                                }

                                USv iSv = args[ai]; ai++;

                                // 'S' prints the argument as text through 's' whatever its type,
                                // so Binary and Array values are not expanded.
                                if (buffer[bufIdx] == 'S')
                                {
                                    int ret = PrintFormat(output, iSv, ref tmp, 's', w, p, ops, customPadChar, customPadLeftChar);
                                    if (ret == -1)
                                    {
                                        printRaw = true;
                                    }
                                    else
                                    {
                                        //---- Apply Stuff ----
                                        len += ret;
                                    }
                                }
                                else
                                {
                                    USvType it = iSv.Type;
                                    switch (it)
                                    {
                                        case USvType.Binary:
                                            {
                                                // Each byte is formatted on its own with the full
                                                // directive, width included; "%02x" over bytes 0x0A
                                                // and 0xFF writes "0aff". A refused byte stops the
                                                // loop, and the directive is then echoed after the
                                                // bytes already written.
                                                UByteString rbs = iSv.ToBinary();
                                                USv cr = new USv();

                                                foreach (byte t in rbs.Data)
                                                {
                                                    cr.SetValueUInt64(t);
                                                    int ret = PrintFormat(output, cr, ref tmp, buffer[bufIdx], w, p, ops, customPadChar, customPadLeftChar);
                                                    if (ret == -1)
                                                    {
                                                        printRaw = true;
                                                        break;
                                                    }

                                                    //---- Apply Stuff ----
                                                    len += ret;
                                                }

                                                cr.Dispose();

                                                break;
                                            }
                                        case USvType.Array:
                                            {
                                                // Array values are formatted one by one in the order
                                                // GetHash yields them. Optional entries keyed by
                                                // Begin, End and Sep supply text written before each
                                                // value, after each value and between values, each
                                                // filled with the same width, precision and flags as
                                                // the values.
                                                UAv uav = iSv.GetArray();
                                                USv sep = uav.KeyExists(Sep) ? uav.Get(Sep) : null;
                                                USv beg = uav.KeyExists(Begin) ? uav.Get(Begin) : null;
                                                USv end = uav.KeyExists(End) ? uav.Get(End) : null;

                                                int sfx = 1;
                                                // sfc is the number of content values: the array
                                                // count less one for each marker key present.
                                                long sfc = uav.Count - (sep != null ? 1 : 0) - (beg != null ? 1 : 0) - (end != null ? 1 : 0);

                                                foreach (var t in uav.GetHash())
                                                {
                                                    // The marker keys are stored in the same array, so
                                                    // they are skipped as content and do not advance sfx.
                                                    if (t.Key == Sep || t.Key == Begin || t.Key == End)
                                                    {
                                                        continue;
                                                    }

                                                    if (beg != null)
                                                    {
                                                        tmp.String = beg.ToString();
                                                        string prnt = string.IsNullOrEmpty(tmp.String) ? PrintSNullStr : tmp.String;
                                                        len += PrintString(output, prnt, w, p, ops, customPadChar, customPadLeftChar);
                                                    }

                                                    //---- Print Content ----
                                                    {
                                                        // A refusal breaks out of the value loop, leaving
                                                        // earlier values and this value's Begin text already
                                                        // written before the directive is echoed.
                                                        int ret = PrintFormat(output, t.Value, ref tmp, buffer[bufIdx], w, p, ops, customPadChar, customPadLeftChar);
                                                        if (ret == -1)
                                                        {
                                                            printRaw = true;
                                                            break;
                                                        }

                                                        //---- Apply Stuff ----
                                                        len += ret;
                                                    }
                                                    
                                                    if (end != null)
                                                    {
                                                        tmp.String = end.ToString();
                                                        len += PrintString(output, tmp.String, w, p, ops, customPadChar, customPadLeftChar);
                                                    }

                                                    // sfx counts values from 1, and the separator is
                                                    // printed only while sfx < sfc, the number of
                                                    // values. Example: 3 values plus a Sep key gives
                                                    // sfc 3. Separators follow values 1 and 2 (sfx 1
                                                    // and 2) but not value 3 (sfx 3).
                                                    if (sep != null && sfx < sfc)
                                                    {
                                                        tmp.String = sep.ToString();
                                                        len += PrintString(output, tmp.String, w, p, ops, customPadChar, customPadLeftChar);
                                                    }

                                                    sfx++;
                                                }

                                                break;
                                            }
                                        default:
                                            {
                                                int ret = PrintFormat(output, iSv, ref tmp, buffer[bufIdx], w, p, ops, customPadChar, customPadLeftChar);
                                                if (ret == -1)
                                                {
                                                    printRaw = true;
                                                }
                                                else
                                                {
                                                    //---- Apply Stuff ----
                                                    len += ret;
                                                }

                                                break;
                                            }
                                    }
                                }

                                break;
                            }
                        case '%':
                            {
                                // "%%" writes one '%'; any flags or width between the two are
                                // parsed but have no effect.
                                len++;
                                //---- Apply Stuff ----
                                output.Append(buffer[bufIdx]);

                                continue;
                            }
                        case 'n':
                            {
                                // %n consumes an argument and stores in it, through SetValueInt64,
                                // the count of characters appended so far; it writes nothing.
                                if (ai >= args.Length)
                                {
                                    return len;
                                }

                                USv iSv = args[ai]; ai++;

                                //---- Apply Stuff ----
                                iSv.SetValueInt64(len);

                                continue;
                            }
                        default:
                            {
                                // An unknown specifier leaves the whole directive to be echoed.
                                printRaw = true;

                                break;
                            }
                    }

                    if (printRaw)
                    {
                        // The echo covers fs (the '%') through bufIdx inclusive, so "%q" writes
                        // two characters and adds 2 to len.
                        len += bufIdx - fs + 1;
                        for (; fs <= bufIdx; fs++)
                        {
                            output.Append(buffer[fs]);
                        }
                    }
                }

                // The total is the sum of plain characters, echoed directives and the writers'
                // results.
                return len;
            }
        }
    }
}

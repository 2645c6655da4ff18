/*
 * Implements C printf-style formatting over the engine's argument array. Each public Format
 * overload puts its arguments into an LEngine.UAv, passes it with the format to FormatTextArgs,
 * disposes the array and returns as many leading characters as were written. FormatTextArgs walks
 * the format once and copies plain characters. At each '%' it parses flags, width, precision and
 * size letters into a fresh USprintfFormat, renders one conversion into a scratch builder, then
 * pads it to the field width. Arguments are consumed left to right through one shared index, and a
 * '*' width or precision takes its argument before the value does.
 */
using System;
using System.Globalization;
using Sputnik.LUtils;
using Sputnik.LBinary;


namespace Sputnik.LString
{
    /// <summary>
    /// C-style printf formatting over the engine's argument vector.
    /// </summary>
    public class USprintfh
    {
        public USprintfh()
        {
        }

        /// <summary>
        /// Passes an empty argument array, so only literal text and %% produce output without
        /// reading an argument.
        /// </summary>
        public static string Format(string format)
        {
            using (var sBuffer = new UStringBuilder())
            {
                LEngine.UAv objArray = new LEngine.UAv();
                uint length2 = FormatTextArgs(sBuffer, format, objArray);
                objArray.Dispose();
                // FormatTextArgs returns the number of characters it appended, so the result is
                // the builder's first length2 characters.
                return sBuffer.ToString(0, (int)length2);
            }
        }

        public static string Format(string format, params object[] arg)
        {
            using (var sBuffer = new UStringBuilder())
            {
                LEngine.UAv objArray = new LEngine.UAv();
                foreach (object obj in arg)
                {
                    // Values that are already USv are pushed as they are, and anything else is
                    // wrapped in a new USv, so every slot holds the engine's value type.
                    objArray.Push(obj is LEngine.USv ? (LEngine.USv) obj : new LEngine.USv(obj));
                }

                uint length2 = FormatTextArgs(sBuffer, format, objArray);
                objArray.Dispose();
                return sBuffer.ToString(0, (int)length2);
            }
        }

        public static string Format(string format, params LEngine.USv[] arg)
        {
            using (var sBuffer = new UStringBuilder())
            {
                LEngine.UAv objArray = new LEngine.UAv();
                foreach (LEngine.USv obj in arg)
                {
                    objArray.Push(obj);
                }

                uint length2 = FormatTextArgs(sBuffer, format, objArray);
                objArray.Dispose();
                return sBuffer.ToString(0, (int)length2);
            }
        }

        /// <summary>
        /// The caller's array is disposed once formatting ends, so args must not be used after this
        /// returns.
        /// </summary>
        public static string Format(string format, LEngine.UAv args)
        {
            using (var sBuffer = new UStringBuilder())
            {
                uint length2 = FormatTextArgs(sBuffer, format, args);
                args.Dispose();
                return sBuffer.ToString(0, (int)length2);
            }
        }

        /// <summary>
        /// Advances index and returns the next character, or returns 0 and leaves index alone at
        /// the end of the format. For "%d" with index 0 it returns 'd' and sets index to 1, and a
        /// second call returns 0. A 0 later reaches the switch's default case, which ends
        /// formatting.
        /// </summary>
        private static int NextChar(string fmt, ref int index)
        {
            if (index + 1 >= fmt.Length)
                return 0;
            return fmt[++index];
        }

        private static uint FormatTextArgs(UStringBuilder sBuffer, string fmt, LEngine.UAv args)
        {
            // One index for all directives, so '*' width, '*' precision and each value take
            // arguments strictly in the order they appear in the format.
            int argIndex = 0;
            long written = 0;
            // Scratch buffer for the text of one conversion. It is cleared before each directive,
            // and only its first `length` characters are copied out.
            var cseqBuffer = new UStringBuilder();
            for (int index = 0; index < fmt.Length; ++index)
            {
                int ch = fmt[index];
                if (ch != '%')
                {
                    sBuffer.Append((char)ch);
                    ++written;
                    continue;
                }

                // Each directive starts from fresh state, so flags, width and precision never
                // carry over to the next '%'.
                var sprintfFormat = new USprintfFormat();
                while (true)
                {
                    // Flags may repeat and come in any order. A ' ' sets Sign, which d and f later
                    // replace with '+' when ForceSign is set and the value is not negative.
                    ch = NextChar(fmt, ref index);
                    if (ch == '-')
                        sprintfFormat.LeftJustify = true;
                    else if (ch == '+')
                        sprintfFormat.ForceSign = true;
                    else if (ch == ' ')
                        sprintfFormat.Sign = ' ';
                    else if (ch == '#')
                        sprintfFormat.AltForm = true;
                    else if (ch == '0')
                        sprintfFormat.ZeroPad = true;
                    else
                        break;
                }

                // A '*' width reads an int argument. A negative value turns on left justification
                // and uses its magnitude, so -6 becomes width 6 padded on the right.
                if (ch == '*')
                {
                    int width;
                    sprintfFormat.FieldWidth = width = args.Get(argIndex++).ToInt32();
                    if (width < 0)
                    {
                        sprintfFormat.LeftJustify = true;
                        sprintfFormat.FieldWidth = -sprintfFormat.FieldWidth;
                    }

                    ch = NextChar(fmt, ref index);
                }
                else
                {
                    // Builds the width from decimal digits: "12" gives 1 and then 10*1+2 = 12.
                    while (ch >= '0' && ch <= '9')
                    {
                        sprintfFormat.FieldWidth = 10 * sprintfFormat.FieldWidth + (ch - '0');
                        ch = NextChar(fmt, ref index);
                    }
                }

                // A '.' with no digits leaves Precision at 0 but still sets HavePrecision, so
                // "%.s" prints nothing. A negative '*' precision leaves HavePrecision false, as if
                // no precision were given.
                if (ch == '.')
                {
                    ch = NextChar(fmt, ref index);
                    if (ch == '*')
                    {
                        sprintfFormat.Precision = args.Get(argIndex++).ToInt32();
                        ch = NextChar(fmt, ref index);
                    }
                    else
                    {
                        while (ch >= '0' && ch <= '9')
                        {
                            sprintfFormat.Precision = 10 * sprintfFormat.Precision + (ch - '0');
                            ch = NextChar(fmt, ref index);
                        }
                    }

                    if (sprintfFormat.Precision >= 0)
                        sprintfFormat.HavePrecision = true;
                }

                cseqBuffer.Clear();
                // Left justification pads with spaces on the right, so zero padding is dropped
                // when both are requested.
                if (sprintfFormat.LeftJustify)
                    sprintfFormat.ZeroPad = false;

                // Several size letters may be combined; the reads below prefer Size64, then
                // Size32, then Size16. With no letter, integers are read as 8-bit values through
                // ToSByte or ToByte.
                while (true)
                {
                    if (ch == 'h')
                        sprintfFormat.Size16 = true;
                    else if (ch == 'l')
                        sprintfFormat.Size32 = true;
                    else if (ch == 'L')
                        sprintfFormat.Size64 = true;
                    else
                        break;
                    ch = NextChar(fmt, ref index);
                }

                long length;
                switch (ch)
                {
                    // A literal percent skips the padding step by continuing the outer loop, so a
                    // width such as "%5%" is parsed but still yields a single '%'.
                    case '%':
                        sBuffer.Append((char)ch);
                        ++written;
                        continue;

                    case 'd':
                    case 'i':
                    {
                        long signedValue = (sprintfFormat.Size64 ? args.Get(argIndex++).ToInt64() : (sprintfFormat.Size32 ? args.Get(argIndex++).ToInt32() : (sprintfFormat.Size16 ? args.Get(argIndex++).ToInt16() : args.Get(argIndex++).ToSByte())));
                        // The magnitude is rendered and the sign is kept apart, so zero padding
                        // can go between the sign and the digits.
                        if (signedValue < 0L)
                        {
                            signedValue = -signedValue;
                            sprintfFormat.Sign = '-';
                        }
                        else if (sprintfFormat.ForceSign)
                        {
                            sprintfFormat.Sign = '+';
                        }

                        // Without an explicit precision, zero padding is done by raising the
                        // minimum digit count. "%05d" with -42 gives Precision 5-1 = 4, so the
                        // digits become "0042" and then "-0042", which exactly fills width 5.
                        if (!sprintfFormat.HavePrecision)
                        {
                            if (sprintfFormat.ZeroPad)
                            {
                                sprintfFormat.Precision = sprintfFormat.FieldWidth;
                                if (sprintfFormat.Sign > char.MinValue)
                                    --sprintfFormat.Precision;
                            }

                            if (sprintfFormat.Precision < 1)
                                sprintfFormat.Precision = 1;
                        }

                        // Digits are inserted at the front, least significant first. A value of 0
                        // yields no digits, so the default precision of 1 supplies the "0", while
                        // an explicit "%.0d" prints nothing for 0.
                        for (length = 0L; signedValue > 0L; ++length)
                        {
                            cseqBuffer.Insert(0, (char)(signedValue % 10L + 48L));
                            signedValue /= 10L;
                        }

                        while (length < sprintfFormat.Precision)
                        {
                            cseqBuffer.Insert(0, '0');
                            ++length;
                        }

                        if (sprintfFormat.Sign > char.MinValue)
                        {
                            cseqBuffer.Insert(0, sprintfFormat.Sign);
                            ++length;
                        }
                        break;
                    }

                    case 'u':
                    {
                        ulong unsignedValue = sprintfFormat.Size64 ? args.Get(argIndex++).ToUInt64() : (sprintfFormat.Size32 ? args.Get(argIndex++).ToUInt32() : (sprintfFormat.Size16 ? args.Get(argIndex++).ToUInt16() : args.Get(argIndex++).ToByte()));
                        // Unsigned output never carries a sign, so the ' ' and '+' flags have no
                        // effect here and the sign checks below never add anything.
                        sprintfFormat.Sign = char.MinValue;
                        if (!sprintfFormat.HavePrecision)
                        {
                            if (sprintfFormat.ZeroPad)
                            {
                                sprintfFormat.Precision = sprintfFormat.FieldWidth;
                                if (sprintfFormat.Sign > char.MinValue)
                                    --sprintfFormat.Precision;
                            }

                            if (sprintfFormat.Precision < 1)
                                sprintfFormat.Precision = 1;
                        }

                        for (length = 0L; unsignedValue > 0UL; ++length)
                        {
                            cseqBuffer.Insert(0, (char)(unsignedValue % 10UL + 48UL));
                            unsignedValue /= 10UL;
                        }

                        while (length < sprintfFormat.Precision)
                        {
                            cseqBuffer.Insert(0, '0');
                            ++length;
                        }

                        if (sprintfFormat.Sign > char.MinValue)
                        {
                            cseqBuffer.Insert(0, sprintfFormat.Sign);
                            ++length;
                        }
                        break;
                    }

                    case 'o':
                    {
                        // Octal uses the same steps as 'u', but zero padding takes the whole field
                        // width because octal has no sign.
                        ulong octalValue = sprintfFormat.Size64 ? args.Get(argIndex++).ToUInt64() : (sprintfFormat.Size32 ? args.Get(argIndex++).ToUInt32() : (sprintfFormat.Size16 ? args.Get(argIndex++).ToUInt16() : args.Get(argIndex++).ToByte()));
                        if (!sprintfFormat.HavePrecision)
                        {
                            if (sprintfFormat.ZeroPad)
                                sprintfFormat.Precision = sprintfFormat.FieldWidth;

                            if (sprintfFormat.Precision < 1)
                                sprintfFormat.Precision = 1;
                        }

                        for (length = 0L; octalValue > 0UL; ++length)
                        {
                            cseqBuffer.Insert(0, (char)(octalValue % 8UL + 48UL));
                            octalValue /= 8UL;
                        }

                        // The '#' prefix '0' is added only when there are digits, so 0 stays "0".
                        // "%#o" with 8 gives "10" and then "010". Because the prefix counts toward
                        // length, "%#.4o" with 8 becomes "0010" and not "00010".
                        if (sprintfFormat.AltForm && length > 0L)
                        {
                            cseqBuffer.Insert(0, '0');
                            ++length;
                        }

                        while (length < sprintfFormat.Precision)
                        {
                            cseqBuffer.Insert(0, '0');
                            ++length;
                        }
                        break;
                    }

                    case 'x':
                    case 'X':
                    {
                        // The case of the conversion letter chooses the digit table and, with '#',
                        // the letter of the "0x"/"0X" prefix.
                        string hexDigits = ch == 'x' ? "0123456789abcdef" : "0123456789ABCDEF";
                        ulong hexValue = sprintfFormat.Size64 ? args.Get(argIndex++).ToUInt64() : (sprintfFormat.Size32 ? args.Get(argIndex++).ToUInt32() : (sprintfFormat.Size16 ? args.Get(argIndex++).ToUInt16() : args.Get(argIndex++).ToByte()));
                        if (!sprintfFormat.HavePrecision)
                        {
                            if (sprintfFormat.ZeroPad)
                            {
                                sprintfFormat.Precision = sprintfFormat.FieldWidth;
                                // Two characters are held back for the prefix added after the zero
                                // padding.
                                if (sprintfFormat.AltForm)
                                    sprintfFormat.Precision -= 2;
                            }

                            if (sprintfFormat.Precision < 1)
                                sprintfFormat.Precision = 1;
                        }

                        for (length = 0L; hexValue > 0UL; ++length)
                        {
                            cseqBuffer.Insert(0, hexDigits[(int)(hexValue % 16UL)]);
                            hexValue /= 16UL;
                        }

                        while (length < sprintfFormat.Precision)
                        {
                            cseqBuffer.Insert(0, '0');
                            ++length;
                        }

                        // The prefix goes outside the zero padding and is added even for 0.
                        // "%#06x" with 255 gives Precision 4, digits "ff", then "00ff", then
                        // "0x00ff", which is 6 characters. "%#x" with 0 gives "0x0".
                        if (sprintfFormat.AltForm)
                        {
                            cseqBuffer.Insert(0, (char)ch);
                            cseqBuffer.Insert(0, '0');
                            length += 2L;
                        }
                        break;
                    }

                    case 'f':
                    {
                        // 'L' reads the argument as a double, and any other size reads it as a
                        // float. Both branches then follow the same sign, precision and text
                        // steps.
                        if (sprintfFormat.Size64)
                        {
                            double doubleValue = sprintfFormat.Size64 ? args.Get(argIndex++).ToDouble() : args.Get(argIndex++).ToFloat();
                            // The value is made positive so the sign is prefixed separately, as in
                            // the integer cases.
                            if (doubleValue < 0.0)
                            {
                                doubleValue = -doubleValue;
                                sprintfFormat.Sign = '-';
                            }
                            else if (sprintfFormat.ForceSign)
                            {
                                sprintfFormat.Sign = '+';
                            }

                            if (!sprintfFormat.HavePrecision)
                            {
                                if (sprintfFormat.ZeroPad)
                                {
                                    sprintfFormat.Precision = sprintfFormat.FieldWidth;
                                    if (sprintfFormat.Sign > char.MinValue)
                                        --sprintfFormat.Precision;
                                }

                                if (sprintfFormat.Precision < 1)
                                    sprintfFormat.Precision = 1;
                            }

                            // With an explicit precision a custom pattern of that many decimal
                            // places is used: "%.2Lf" with 3.14159 uses "0.00" and gives "3.14".
                            // Without one, the invariant-culture default text is used, and the
                            // Precision set above only feeds the empty-text fallback below.
                            string doubleText = sprintfFormat.HavePrecision ? doubleValue.ToString("0." + new string('0', sprintfFormat.Precision), CultureInfo.InvariantCulture) : doubleValue.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(doubleText))
                                doubleText = new string('0', sprintfFormat.Precision);
                            length = doubleText.Length;
                            cseqBuffer.Insert(0, doubleText);
                            if (sprintfFormat.Sign > char.MinValue)
                            {
                                cseqBuffer.Insert(0, sprintfFormat.Sign);
                                ++length;
                            }
                        }
                        else
                        {
                            // Same steps as the double branch, applied to a float.
                            float floatValue = args.Get(argIndex++).ToFloat();
                            if (floatValue < 0f)
                            {
                                floatValue = -floatValue;
                                sprintfFormat.Sign = '-';
                            }
                            else if (sprintfFormat.ForceSign)
                            {
                                sprintfFormat.Sign = '+';
                            }

                            if (!sprintfFormat.HavePrecision)
                            {
                                if (sprintfFormat.ZeroPad)
                                {
                                    sprintfFormat.Precision = sprintfFormat.FieldWidth;
                                    if (sprintfFormat.Sign > char.MinValue)
                                        --sprintfFormat.Precision;
                                }

                                if (sprintfFormat.Precision < 1)
                                    sprintfFormat.Precision = 1;
                            }

                            string floatText = sprintfFormat.HavePrecision ? floatValue.ToString("0." + new string('0', sprintfFormat.Precision), CultureInfo.InvariantCulture) : floatValue.ToString((IFormatProvider)CultureInfo.InvariantCulture);
                            if (string.IsNullOrEmpty(floatText))
                                floatText = new string('0', sprintfFormat.Precision);
                            length = floatText.Length;
                            cseqBuffer.Insert(0, floatText);
                            if (sprintfFormat.Sign > char.MinValue)
                            {
                                cseqBuffer.Insert(0, sprintfFormat.Sign);
                                ++length;
                            }
                        }
                        break;
                    }

                    case 'c':
                        // One character is taken from the argument. Width applies to it, but
                        // precision does not.
                        cseqBuffer.Insert(0, args.Get(argIndex++).ToChar());
                        length = 1;
                        break;

                    case 's':
                        // The whole string is buffered, and only the length chosen here is copied
                        // later. "%.3s" with "abcdef" prints "abc". The '#' branch ends with the
                        // same length as the plain precision branch.
                        cseqBuffer.Append(args.Get(argIndex++).ToString());
                        if (sprintfFormat.AltForm)
                        {
                            length = cseqBuffer.Size();
                            if (sprintfFormat.HavePrecision && sprintfFormat.Precision < length)
                                length = sprintfFormat.Precision;
                        }
                        else if (sprintfFormat.HavePrecision)
                        {
                            length = Math.Min(cseqBuffer.Size(), sprintfFormat.Precision);
                        }
                        else
                        {
                            length = cseqBuffer.Size();
                        }
                        break;

                    case 'n':
                    {
                        // The argument is packed through UBitConverter.PackSingle with a pack
                        // letter chosen by the size modifier. The packed bytes become a raw
                        // string, and its size is the length used for padding.
                        LEngine.USv signedArg = args.Get(argIndex++);
                        if (sprintfFormat.Size64)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("K", signedArg.ToIntPtr().ToInt64())));
                        }
                        else if (sprintfFormat.Size32)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("N", signedArg.ToIntPtr().ToInt64())));
                        }
                        else if (sprintfFormat.Size16)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("n", signedArg.ToIntPtr().ToInt64())));
                        }
                        else
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("c", signedArg.ToIntPtr().ToInt64())));
                        }

                        length = cseqBuffer.Size();
                        break;
                    }

                    case 'N':
                    {
                        // Same as 'n', except that the argument is converted through ToUIntPtr and
                        // ToUInt64.
                        LEngine.USv unsignedArg = args.Get(argIndex++);
                        if (sprintfFormat.Size64)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("K", unsignedArg.ToUIntPtr().ToUInt64())));
                        }
                        else if (sprintfFormat.Size32)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("N", unsignedArg.ToUIntPtr().ToUInt64())));
                        }
                        else if (sprintfFormat.Size16)
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("n", unsignedArg.ToUIntPtr().ToUInt64())));
                        }
                        else
                        {
                            cseqBuffer.Append(UBinaryUtils.BinToRawString(UBitConverter.PackSingle("c", unsignedArg.ToUIntPtr().ToUInt64())));
                        }

                        length = cseqBuffer.Size();
                        break;
                    }

                    case 'P':
                    {
                        LEngine.USv unsignedPointer = args.Get(argIndex++);
                        // Prints "0x" followed by uppercase hex without leading zeros, read at the
                        // unsigned pointer size. A size other than 4 or 8 leaves the buffer empty,
                        // giving length 0.
                        switch (LMarshal.UMarshalHelper.UIntPtrSize)
                        {
                            case 4:
                                cseqBuffer.Append("0x");
                                cseqBuffer.Append(unsignedPointer.ToUIntPtr().ToUInt32().ToString("X"));
                                break;
                            case 8:
                                cseqBuffer.Append("0x");
                                cseqBuffer.Append(unsignedPointer.ToUIntPtr().ToUInt64().ToString("X"));
                                break;
                        }

                        length = cseqBuffer.Size();
                        break;
                    }

                    case 'p':
                    {
                        LEngine.USv signedPointer = args.Get(argIndex++);
                        // Same as 'P' but read as a signed pointer. Hex formatting of a negative
                        // Int32 or Int64 prints its two's-complement digits.
                        switch (LMarshal.UMarshalHelper.IntPtrSize)
                        {
                            case 4:
                                cseqBuffer.Append("0x");
                                cseqBuffer.Append(signedPointer.ToIntPtr().ToInt32().ToString("X"));
                                break;
                            case 8:
                                cseqBuffer.Append("0x");
                                cseqBuffer.Append(signedPointer.ToIntPtr().ToInt64().ToString("X"));
                                break;
                        }

                        length = cseqBuffer.Size();
                        break;
                    }

                    default:
                        // An unknown conversion letter, or the 0 that NextChar returns at the end
                        // of the format, stops all formatting. Later text, including literal
                        // characters, is dropped, and the count so far is returned.
                        return (uint)written;
                }

                // Right-justify padding counts FieldWidth down to length. For length 2 and width 5
                // it appends three spaces and leaves FieldWidth at 2, so the trailing-space loop
                // below does nothing afterwards.
                if (length < sprintfFormat.FieldWidth && !sprintfFormat.LeftJustify)
                {
                    long padded;
                    do
                    {
                        sBuffer.Append(' ');
                        ++written;
                        padded = length;
                    } while (padded < --sprintfFormat.FieldWidth);
                }

                // Only the first `length` characters are copied, which is how precision trims %s
                // without changing the buffer.
                for (long position = 0; position < length; ++position)
                {
                    sBuffer.Append(cseqBuffer[(int) position]);
                    ++written;
                }

                // Left-justified fields get their spaces after the text until length reaches the
                // width.
                while (length < sprintfFormat.FieldWidth)
                {
                    sBuffer.Append(' ');
                    ++written;
                    ++length;
                }
            }

            // Counts every character appended to sBuffer, and the Format overloads use it as the
            // length to return.
            return (uint)written;
        }

        /// <summary>
        /// Parsed state for a single '%' directive, created fresh each time and changed in place
        /// while the conversion is rendered.
        /// </summary>
        private class USprintfFormat
        {
            public bool LeftJustify;
            public bool ForceSign;
            public bool AltForm;
            public bool ZeroPad;
            /// <summary>
            /// Set only when a '.' was seen and the precision ended up non-negative.
            /// </summary>
            public bool HavePrecision;
            public bool Size16;
            public bool Size32;
            public bool Size64;
            /// <summary>
            /// char.MinValue means no sign; otherwise this '-', '+' or ' ' is prefixed to numeric
            /// output.
            /// </summary>
            public char Sign;
            /// <summary>
            /// Minimum output width, 0 when none is given. Right-justify padding lowers it while
            /// writing spaces.
            /// </summary>
            public int FieldWidth;
            /// <summary>
            /// Minimum digit count for integer conversions, decimal places for 'f' and maximum
            /// characters for 's'. Without HavePrecision it may be derived from FieldWidth for zero
            /// padding.
            /// </summary>
            public int Precision;

            public USprintfFormat()
            {
                LeftJustify = false;
                ForceSign = false;
                AltForm = false;
                ZeroPad = false;
                HavePrecision = false;
                Size16 = false;
                Size32 = false;
                Size64 = false;
                Sign = char.MinValue;
                FieldWidth = 0;
                Precision = 0;
            }
        }
    }
    
}

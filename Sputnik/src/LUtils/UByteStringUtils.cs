/*
 * Wraps UByteString byte strings in helpers for creation, comparison, search, slicing, filling,
 * gzip compression and conversion to and from hex or text. Most operations have short overloads
 * that fill in defaults and call one full form taking a start, a useLength flag and a length. That
 * form resolves the window with UMathUtils.OffsetCalc, or with its own inline rules in
 * BinaryCompare, and most full forms return a failure value when the window isn't valid. Append,
 * compress, concatenation, fill and grow change the byte string passed in, through Assign or by
 * writing Data, and report success or the new length. The rest leave their inputs alone and return
 * a new value, a position or a flag.
 */
using System;
using System.IO;
using System.IO.Compression;
using Sputnik.LBinary;
using Sputnik.LString;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of functions helpful in dealing with binary strings.
    /// </summary>
    public static class UByteStringUtils
    {
        public static UByteString BinaryCreate(int size, byte initWith = 0)
        {
            return new UByteString(initWith, size);
        }

        /// <summary>
        /// An insertAt of -1 means the end of first, which gives a plain append; any other value
        /// goes to Insert as an index. The result is always true.
        /// </summary>
        public static bool BinaryAppend(UByteString first, UByteString second, int insertAt = -1)
        {
            if (insertAt == -1)
            {
                insertAt = first.Data.Length;
            }

            // Insert builds the combined value and Assign stores it back into first, so anyone
            // holding first sees the change.
            first.Assign(first.Insert(insertAt, second), true);

            return true;
        }

        public static UByteString BinaryClone(UByteString binary)
        {
            return new UByteString(binary);
        }

        /// <summary>
        /// These shorter overloads compare from the given offsets with case ignored. Only the
        /// overloads that take a length turn useLength on.
        /// </summary>
        public static int BinaryCompare(UByteString binary, UByteString needle)
        {
            return BinaryCompare(binary, 0, needle, 0, useLength: false, 0, ignoreCase: true);
        }

        public static int BinaryCompare(UByteString binary, int offset, UByteString needle)
        {
            return BinaryCompare(binary, offset, needle, 0, useLength: false, 0, ignoreCase: true);
        }

        public static int BinaryCompare(UByteString binary, int offset, UByteString needle, int offsetNeedle)
        {
            return BinaryCompare(binary, offset, needle, offsetNeedle, useLength: false, 0, ignoreCase: true);
        }

        public static int BinaryCompare(UByteString binary, int offset, UByteString needle, int offsetNeedle, int length)
        {
            return BinaryCompare(binary, offset, needle, offsetNeedle, useLength: true, length, ignoreCase: true);
        }

        public static int BinaryCompare(UByteString binary, int offset, UByteString needle, int offsetNeedle,
            int length, bool ignoreCase)
        {
            return BinaryCompare(binary, offset, needle, offsetNeedle, useLength: true, length, ignoreCase);
        }

        /// <summary>
        /// Resolves a window in binary, applies the same length rule to needle, and compares only
        /// the shorter of the two windows with UByteString.Compare. A negative offset counts back
        /// from the end, and a negative length trims that many bytes off the end of the window. An
        /// offset past the end, or a negative length larger than the data, gives -2. For a 10-byte
        /// binary, offset -3 and length -1 resolve to start 7 and length 10 - 7 - 1 = 2.
        /// </summary>
        public static int BinaryCompare(UByteString binary, int offset, UByteString needle, int offsetNeedle,
            bool useLength, int length, bool ignoreCase)
        {
            var currlength = binary.Length;
            var requestedLength = length;
            var currentOffset = offset;
            if (useLength)
            {
                if (requestedLength < 0 && -requestedLength > currlength)
                {
                    return -2;
                }

                if (requestedLength > currlength)
                {
                    requestedLength = currlength;
                }
            }
            else
            {
                requestedLength = currlength;
            }

            // An offset equal to the length passes here but is caught by the later >= check, so an
            // empty binary always yields -2.
            if (currentOffset > currlength)
            {
                return -2;
            }

            // A negative offset reaching before the start is clamped to 0 rather than rejected, so
            // -15 on 10 bytes starts at 0.
            if (currentOffset < 0 && -currentOffset > currlength)
            {
                currentOffset = 0;
            }

            if (requestedLength < 0 && requestedLength + currlength - currentOffset < 0)
            {
                return -2;
            }

            if (currentOffset < 0)
            {
                currentOffset = currlength + currentOffset;
                if (currentOffset < 0)
                {
                    currentOffset = 0;
                }
            }

            if (requestedLength < 0)
            {
                requestedLength = currlength - currentOffset + requestedLength;
                if (requestedLength < 0)
                {
                    requestedLength = 0;
                }
            }

            if (currentOffset >= currlength)
            {
                return -2;
            }

            // The window is cut at the end of the data, so offset 8 with length 5 on 10 bytes
            // covers 2 bytes.
            if (currentOffset + requestedLength > currlength)
            {
                requestedLength = currlength - currentOffset;
            }

            var currNeedleLength = needle.Length;
            // The same length argument bounds the needle window too, so one value limits both
            // sides before the smaller window is taken.
            var requestedNeedleLength = length;
            var currentNeedleOffset = offsetNeedle;

            if (useLength)
            {
                // A negative length too large for the needle alone gives -2, even when binary
                // could hold it.
                if (requestedNeedleLength < 0 && -requestedNeedleLength > currNeedleLength)
                {
                    return -2;
                }

                if (requestedNeedleLength > currNeedleLength)
                {
                    requestedNeedleLength = currNeedleLength;
                }
            }
            else
            {
                requestedNeedleLength = currNeedleLength;
            }

            if (currentNeedleOffset > currNeedleLength)
            {
                return -2;
            }

            if (currentNeedleOffset < 0 && -currentNeedleOffset > currNeedleLength)
            {
                currentNeedleOffset = 0;
            }

            if (requestedNeedleLength < 0 && requestedNeedleLength + currNeedleLength - currentNeedleOffset < 0)
            {
                return -2;
            }

            if (currentNeedleOffset < 0)
            {
                currentNeedleOffset = currNeedleLength + currentNeedleOffset;
                if (currentNeedleOffset < 0)
                {
                    currentNeedleOffset = 0;
                }
            }

            if (requestedNeedleLength < 0)
            {
                requestedNeedleLength = currNeedleLength - currentNeedleOffset + requestedNeedleLength;
                if (requestedNeedleLength < 0)
                {
                    requestedNeedleLength = 0;
                }
            }

            if (currentNeedleOffset >= currNeedleLength)
            {
                return -2;
            }

            if (currentNeedleOffset + requestedNeedleLength > currNeedleLength)
            {
                requestedNeedleLength = currNeedleLength - currentNeedleOffset;
            }

            // Only the shorter of the two window lengths is passed on, so windows of 5 and 3 bytes
            // compare 3 bytes.
            requestedLength = Math.Min(requestedLength, requestedNeedleLength);
            var result = UByteString.Compare(binary, currentOffset, needle, currentNeedleOffset,
                requestedLength, ignoreCase);
            return result;
        }

        /// <summary>
        /// On success the content of binary is replaced by its gzip form. Any exception is caught
        /// and turned into a false return instead of propagating.
        /// </summary>
        public static bool BinaryCompress(UByteString binary)
        {
            try
            {
                var test = BinaryCompress(binary.Data);
                binary.Assign(new UByteString(test, true), true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// leaveOpen keeps memory usable after the GZipStream is disposed. That disposal, at the
        /// end of the inner using, writes the final compressed block, so ToArray has to come after
        /// it to get complete output.
        /// </summary>
        public static byte[] BinaryCompress(byte[] raw)
        {
            using var memory = new MemoryStream();
            using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
            {
                gzip.Write(raw, 0, raw.Length);
            }

            return memory.ToArray();
        }

        /// <summary>
        /// A null args array gives false. Otherwise binary is the first piece, followed by each
        /// argument in order, and the joined result is stored back into binary; with no arguments
        /// binary is joined alone.
        /// </summary>
        public static bool BinaryConcat(UByteString binary, params UByteString[] args)
        {
            var isValid = args != null;
            if (!isValid)
            {
                return false;
            }

            var setArray = new UByteString[args.Length + 1];
            setArray[0] = binary;
            var ctr = 1;
            foreach (var bs in args)
            {
                setArray[ctr++] = bs;
            }

            binary.Assign(UByteString.Join(UByteString.Empty, setArray), true);

            return true;
        }

        /// <summary>
        /// Works like BinaryConcat, but the separator is handed to Join, and binary itself counts
        /// as the first piece.
        /// </summary>
        public static bool BinaryConcatWithSeparator(UByteString binary, UByteString separator,
            params UByteString[] args)
        {
            var isValid = args != null;
            if (!isValid)
            {
                return false;
            }

            var setArray = new UByteString[args.Length + 1];
            setArray[0] = binary;
            var ctr = 1;
            foreach (var bs in args)
            {
                setArray[ctr++] = bs;
            }

            binary.Assign(UByteString.Join(separator, setArray), true);

            return true;
        }

        public static bool BinaryContains(UByteString binary, UByteString needle, int start)
        {
            return BinaryContains(binary, needle, start, false, 0);
        }

        /// <summary>
        /// Resolves start and the optional length with OffsetCalc and searches only that window of
        /// binary.
        /// </summary>
        public static bool BinaryContains(UByteString binary, UByteString needle, int start, bool useLength, int length)
        {
            var args = UMathUtils.OffsetCalc(binary.Length, start, useLength, length);
            var tmpStart = args.Start;
            var tmpLength = args.Length;
            return binary.Contains(needle, tmpStart, tmpLength);
        }

        public static bool BinaryContains(UByteString binary, byte needle, int start)
        {
            return BinaryContains(binary, needle, start, false, 0);
        }

        /// <summary>
        /// Runs the same windowed search for a single byte.
        /// </summary>
        public static bool BinaryContains(UByteString binary, byte needle, int start, bool useLength, int length)
        {
            var args = UMathUtils.OffsetCalc(binary.Length, start, useLength, length);
            var tmpStart = args.Start;
            var tmpLength = args.Length;
            return binary.Contains(needle, tmpStart, tmpLength);
        }

        public static bool BinaryEndsWith(UByteString binary, UByteString needle)
        {
            return binary.EndsWith(needle);
        }

        public static string BinaryExpand(UByteString binary, int start)
        {
            return BinaryExpand(binary, start, false, int.MaxValue);
        }

        public static string BinaryExpand(UByteString binary, int start, int length)
        {
            return BinaryExpand(binary, start, true, length);
        }

        /// <summary>
        /// An empty binary, or a window that OffsetCalc marks invalid, gives an empty string rather
        /// than an error; otherwise the window's bytes go to UBinaryUtils.Expand.
        /// </summary>
        public static string BinaryExpand(UByteString binary, int start, bool useLength, int length)
        {
            if (binary.Data.Length == 0)
            {
                return "";
            }

            var args = UMathUtils.OffsetCalc(binary.Length, start, useLength, length);
            if (!args.IsValid)
            {
                return "";
            }

            var offset = args.Start;
            var length2 = args.Length;
            return UBinaryUtils.Expand(binary.Data, offset, length2);
        }

        public static bool BinaryFill(UByteString binary, byte fillWith)
        {
            return BinaryFill(binary, fillWith, 0, false, 0);
        }

        public static bool BinaryFill(UByteString binary, byte fillWith, int start)
        {
            return BinaryFill(binary, fillWith, start, false, 0);
        }

        public static bool BinaryFill(UByteString binary, byte fillWith, int start, int length)
        {
            return BinaryFill(binary, fillWith, start, true, length);
        }

        /// <summary>
        /// Writes fillWith straight into binary.Data across the window, changing binary in place;
        /// an invalid window changes nothing and returns false. args.Length is a count, so start 2
        /// with length 3 fills indexes 2, 3 and 4.
        /// </summary>
        public static bool BinaryFill(UByteString binary, byte fillWith, int start, bool useLength, int length)
        {
            var currlen = binary.Length;
            var args = UMathUtils.OffsetCalc(currlen, start, useLength, length);
            if (!args.IsValid)
            {
                return false;
            }

            var tmpStart = args.Start;
            var tmpEnd = args.Length;

            var end = tmpStart + tmpEnd;
            for (var i = tmpStart; i < end; ++i)
            {
                binary.Data[i] = fillWith;
            }

            return true;
        }

        /// <summary>
        /// Returns the length after growing, so the caller gets the new size without another call.
        /// </summary>
        public static int BinaryGrow(UByteString binary, int size, byte filler = 0)
        {
            binary.Grow(size, filler);
            return binary.Length;
        }

        public static int BinaryIndexOf(UByteString binary, UByteString needle, int start)
        {
            return BinaryIndexOf(binary, needle, start, false, 0);
        }

        public static int BinaryIndexOf(UByteString binary, UByteString needle, int start, int length)
        {
            return BinaryIndexOf(binary, needle, start, true, length);
        }

        /// <summary>
        /// An invalid window returns -1, the same value a miss gives, so the caller can't tell the
        /// two apart.
        /// </summary>
        public static int BinaryIndexOf(UByteString binary, UByteString needle, int start, bool useLength, int length)
        {
            var currlength = binary.Length;
            var args = UMathUtils.OffsetCalc(currlength, start, useLength, length);
            if (!args.IsValid)
            {
                return -1;
            }

            var tmpStart = args.Start;
            var tmpLength = args.Length;

            return binary.IndexOf(needle, tmpStart, tmpLength);
        }

        public static int BinaryIndexOf(UByteString binary, byte needle, int start)
        {
            return BinaryIndexOf(binary, needle, start, false, 0);
        }

        public static int BinaryIndexOf(UByteString binary, byte needle, int start, int length)
        {
            return BinaryIndexOf(binary, needle, start, true, length);
        }

        public static int BinaryIndexOf(UByteString binary, byte needle, int start, bool useLength, int length)
        {
            var currlength = binary.Length;
            var args = UMathUtils.OffsetCalc(currlength, start, useLength, length);
            if (!args.IsValid)
            {
                return -1;
            }

            var tmpStart = args.Start;
            var tmpLength = args.Length;
            return binary.IndexOf(needle, tmpStart, tmpLength);
        }

        public static int BinaryIndexOfAny(UByteString binary, UByteString[] needles, int start)
        {
            return BinaryIndexOfAny(binary, needles, start, false, 0);
        }

        public static int BinaryIndexOfAny(UByteString binary, UByteString[] needles, int start, int length)
        {
            return BinaryIndexOfAny(binary, needles, start, true, length);
        }

        /// <summary>
        /// Needles are tried in the order given, each over the same window, and the first one found
        /// wins. A later needle that occurs earlier in binary is not reported, so the result isn't
        /// necessarily the lowest position.
        /// </summary>
        public static int BinaryIndexOfAny(UByteString binary, UByteString[] needles, int start, bool useLength,
            int length)
        {
            var currlength = binary.Length;
            var args = UMathUtils.OffsetCalc(currlength, start, useLength, length);
            if (!args.IsValid)
            {
                return -1;
            }

            var tmpStart = args.Start;
            var tmpLength = args.Length;

            foreach (var i in needles)
            {
                var pos = binary.IndexOf(i, tmpStart, tmpLength);
                if (pos != -1)
                {
                    return pos;
                }
            }

            return -1;
        }

        public static int BinaryIndexOfAny(UByteString binary, byte[] needles, int start)
        {
            return BinaryIndexOfAny(binary, needles, start, false, 0);
        }

        public static int BinaryIndexOfAny(UByteString binary, byte[] needles, int start, int length)
        {
            return BinaryIndexOfAny(binary, needles, start, true, length);
        }

        /// <summary>
        /// The byte form hands all needles to IndexOfAny at once, so which match is reported is
        /// decided there rather than by needle order.
        /// </summary>
        public static int BinaryIndexOfAny(UByteString binary, byte[] needles, int start, bool useLength, int length)
        {
            var currlength = binary.Length;
            var args = UMathUtils.OffsetCalc(currlength, start, useLength, length);
            if (!args.IsValid)
            {
                return -1;
            }

            var tmpStart = args.Start;
            var tmpLength = args.Length;

            return binary.IndexOfAny(needles, tmpStart, tmpLength);
        }

        public static ulong BinaryHash(UByteString binary)
        {
            return binary.GetHash64();
        }

        /// <summary>
        /// An index outside 0 to Length - 1 returns 0, which looks the same as a stored zero byte.
        /// </summary>
        public static byte BinaryGet(UByteString binary, int index)
        {
            if (index >= binary.Length || index < 0)
            {
                return (byte)0;
            }

            return binary.Data[index];
        }

        /// <summary>
        /// Each byte becomes two upper-case hex digits, with sep between bytes but not after the
        /// last. A null or empty sep joins them directly, so {0x0A, 0xFF} gives "0A FF" by default
        /// and "0AFF" with "".
        /// </summary>
        public static string BinaryStr(UByteString binary, string sep = " ")
        {
            var hasSep = !string.IsNullOrEmpty(sep);
            using var build = new UStringBuilder();
            var len = binary.Data.Length;
            var count = 0;
            foreach (var i in binary.Data)
            {
                build.Append($"{i:X2}");
                if (hasSep && count < len - 1)
                {
                    build.Append(sep);
                }

                ++count;
            }

            var str = build.ToString();
            return str;
        }

        /// <summary>
        /// Defaults to the RAW conversion.
        /// </summary>
        public static UByteString BinaryFromStr(string hex)
        {
            return BinaryFromStr(hex, "RAW");
        }

        /// <summary>
        /// The flag is matched after upper-casing, so case doesn't matter. UTF8, UTF32, UTF7 and
        /// UNICODE encode the text with the matching encoder, and RAW goes through
        /// UBinaryUtils.RawStringToBin. ASCII and any unrecognised flag fall through to the loop
        /// below.
        /// </summary>
        public static UByteString BinaryFromStr(string hex, string flag)
        {
            var flags = flag.ToUpper();
            switch (flags)
            {
                case "ASCII":
                    break;
                case "UTF8":
                    // GetBytes writes no byte order mark, so the result holds only the encoded
                    // characters.
                    var utf8Bin = System.Text.Encoding.UTF8.GetBytes(hex);
                    return new UByteString(utf8Bin, true);
                case "UTF32":
                    var utf32Bin = System.Text.Encoding.UTF32.GetBytes(hex);
                    return new UByteString(utf32Bin, true);
                case "UTF7":
                    var utfBin = System.Text.Encoding.UTF7.GetBytes(hex);
                    return new UByteString(utfBin, true);
                case "UNICODE":
                    var uniBin = USpk.SpkEncoding.GetBytes(hex);
                    return new UByteString(uniBin, true);
                case "RAW":
                    var rawBin = UBinaryUtils.RawStringToBin(hex);
                    return new UByteString(rawBin, true);
            }

            // Each character is cast to a byte, giving exactly one byte per character, so "AB"
            // becomes {0x41, 0x42}.
            var genericBin = new byte[hex.Length];
            using UCharPtr ptr = new UCharPtr(hex);
            for (var i = 0; i < hex.Length; ++i)
            {
                genericBin[i] = (byte)ptr[i];
            }

            return new UByteString(genericBin, true);
        }

        // WARNING: This may return null on fail!
        public static UByteString BinaryHex(string theHex, int flags = 0)
        {
            // Bit 1 of flags selects raw mode and bit 2 appends a trailing zero byte in either
            // mode; other bits are ignored.
            var raw = (flags & 1) > 0;
            var addNull = (flags & 2) > 0;

            if (raw)
            {
                // This is raw string to binary
                var retRaw = new UByteString(addNull ? theHex.Length + 1 : theHex.Length);
                var dat = retRaw.Data;
                var ctr = 0;
                foreach (var i in theHex)
                {
                    // The cast keeps the low 8 bits of each character, so a character above 0xFF
                    // loses its upper byte.
                    dat[ctr++] = (byte)i;
                }

                if (addNull)
                {
                    dat[ctr] = 0;
                }

                return retRaw;
            }

            // In hex mode the text must have an even length and every pair must be hex digits, or
            // the result is null. "0aFF" gives {0x0A, 0xFF}, and with flag 2 a final 0x00 as well.
            if (theHex.Length % 2 != 0)
            {
                return null;
            }

            var ret = new UByteString(addNull ? theHex.Length / 2 + 1 : theHex.Length / 2);
            var ctr2 = 0;
            // Each pair is placed through cPtr and then parsed from str, which is never
            // reassigned, so this relies on cPtr writing into str's own two characters.
            var str = new string('.', 2);
            using UCharPtr cPtr = new UCharPtr(str);
            for (var i = 0; i < theHex.Length; i += 2)
            {
                cPtr[0] = theHex[i];
                cPtr[1] = theHex[i + 1];
                var isValid = UCharUtils.IsXDigit(cPtr[0]) && UCharUtils.IsXDigit(cPtr[1]);
                if (!isValid)
                {
                    return null;
                }

                var testStr = Convert.ToByte(str, 16);
                ret.Data[ctr2] = testStr;
                ++ctr2;
            }

            if (addNull)
            {
                ret.Data[ctr2] = 0;
            }

            return ret;
        }

        public static UByteString BinaryMid(UByteString binary, int start)
        {
            return BinaryMid(binary, start, false, 0);
        }

        public static UByteString BinaryMid(UByteString binary, int start, int length)
        {
            return BinaryMid(binary, start, true, length);
        }

        /// <summary>
        /// An invalid window returns UByteString.Empty. Otherwise the window's bytes are copied
        /// into a fresh array, so later changes to binary don't reach the result.
        /// </summary>
        public static UByteString BinaryMid(UByteString binary, int start, bool useLength, int length)
        {
            var src = binary.Data;
            var args = UMathUtils.OffsetCalc(src.Length, start, useLength, length);

            if (!args.IsValid)
            {
                return UByteString.Empty;
            }

            var tmpStart = args.Start;
            var tmpLength = args.Length;
            var dest = new byte[tmpLength];

            Array.Copy(src, tmpStart, dest, 0, tmpLength);
            return new UByteString(dest, true);
        }
    }
}

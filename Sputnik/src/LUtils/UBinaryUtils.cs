using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using K4os.Compression.LZ4;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LHashers;
using Sputnik.LString;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library of functions for plain byte arrays: conversions between text and
    /// bytes, four- and eight-character tags, checksums, compression and bit access. The text,
    /// comparison and checksum methods can also be called as extension methods.
    /// </summary>
    public static class UBinaryUtils
    {
        /// <summary>
        /// A shared array of length zero. It can't hold anything, so sharing it is safe.
        /// </summary>
        public static readonly byte[] EmptyArray = new byte[0];

        private const string HexDigits = "0123456789ABCDEF";

        #region Arrays

        /// <summary>
        /// A new array of size zero bytes; a negative size gives an empty array.
        /// </summary>
        public static byte[] NewZeroByteArray(int size)
        {
            if (size <= 0)
                return new byte[0];
            return new byte[size];
        }

        /// <summary>
        /// A new array of size bytes, each set to value; a negative size gives an empty array.
        /// </summary>
        public static byte[] NewByteArray(byte value, int size)
        {
            byte[] result = NewZeroByteArray(size);
            if (value != 0)
            {
                for (int i = 0; i < result.Length; ++i)
                    result[i] = value;
            }
            return result;
        }

        /// <summary>
        /// A copy that shares nothing with the source; null gives an empty array.
        /// </summary>
        public static byte[] Copy(this byte[] data)
        {
            if (data == null || data.Length == 0)
                return new byte[0];

            var result = new byte[data.Length];
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            return result;
        }

        /// <summary>
        /// A reversed copy; the source is left as it was.
        /// </summary>
        public static byte[] Reverse(byte[] data)
        {
            if (data == null)
                return new byte[0];
            return Reverse(data, data.Length);
        }

        /// <summary>
        /// A copy whose first length bytes are in reverse order; the bytes after them keep their
        /// places. Example: {1, 2, 3, 4, 5} with length 3 gives {3, 2, 1, 4, 5}.
        /// </summary>
        public static byte[] Reverse(byte[] data, int length)
        {
            if (data == null)
                return new byte[0];

            byte[] result = Copy(data);
            if (length > result.Length)
                length = result.Length;
            if (length > 1)
                Array.Reverse(result, 0, length);
            return result;
        }

        /// <summary>
        /// Compares byte by byte, then by length, so a prefix sorts before the longer array. Gives
        /// 0 when both are equal, a negative value when first sorts before second, and a positive
        /// one otherwise. Null counts as an empty array.
        /// </summary>
        public static int Compare(this byte[] first, byte[] second)
        {
            first ??= EmptyArray;
            second ??= EmptyArray;

            int length = Math.Min(first.Length, second.Length);
            for (int i = 0; i < length; ++i)
            {
                int diff = first[i] - second[i];
                if (diff != 0)
                    return diff;
            }
            return first.Length.CompareTo(second.Length);
        }

        /// <summary>
        /// Joins the binary form of every value into one byte string, in order and without
        /// separators. Script values give their binary form, byte strings and arrays their bytes,
        /// text its encoded bytes and numbers their native byte layout.
        /// </summary>
        public static UByteString Bin(params object[] values)
        {
            using (var buffer = new UByteBuffer())
            {
                if (values != null)
                {
                    foreach (object value in values)
                        buffer.Append(ObjectToBin(value));
                }
                return new UByteString(buffer.ReadAll(), true);
            }
        }

        /// <summary>
        /// Evaluates each argument on the stack and joins their binary forms, in order and without
        /// separators.
        /// </summary>
        public static UByteString Bin(UStack stack, USpkComputableList args)
        {
            using (var buffer = new UByteBuffer())
            {
                for (int i = 0; i < args.Count; ++i)
                {
                    USv value = args[i].GetSv(stack);
                    buffer.Append(value.ToBinary().Data);
                }
                return new UByteString(buffer.ReadAll(), true);
            }
        }

        private static byte[] ObjectToBin(object value)
        {
            switch (value)
            {
                case null:
                    return EmptyArray;
                case USv sv:
                    return sv.ToBinary().Data;
                case UByteString bs:
                    return bs.Data;
                case byte[] bytes:
                    return bytes;
                case string str:
                    return StringToBin(str);
                case bool b:
                    return BitConverter.GetBytes(b);
                case char c:
                    return BitConverter.GetBytes(c);
                case byte b8:
                    return new[] { b8 };
                case sbyte s8:
                    return new[] { (byte)s8 };
                case short s16:
                    return BitConverter.GetBytes(s16);
                case ushort u16:
                    return BitConverter.GetBytes(u16);
                case int s32:
                    return BitConverter.GetBytes(s32);
                case uint u32:
                    return BitConverter.GetBytes(u32);
                case long s64:
                    return BitConverter.GetBytes(s64);
                case ulong u64:
                    return BitConverter.GetBytes(u64);
                case float f:
                    return BitConverter.GetBytes(f);
                case double d:
                    return BitConverter.GetBytes(d);
                default:
                    return StringToBin(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        #endregion

        #region Text

        /// <summary>
        /// Text to bytes in Sputnik's text encoding (USpk.SpkEncoding). Null gives an empty array.
        /// </summary>
        public static byte[] StringToBin(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return new byte[0];
            return USpk.SpkEncoding.GetBytes(value);
        }

        /// <summary>
        /// Bytes to text in Sputnik's text encoding (USpk.SpkEncoding). Null gives "".
        /// </summary>
        public static string BinToString(this byte[] value)
        {
            if (value == null || value.Length == 0)
                return "";
            return USpk.SpkEncoding.GetString(value);
        }

        /// <summary>
        /// One byte per char, keeping only the low eight bits, so text of chars up to 255 comes
        /// back unchanged from BinToRawString.
        /// </summary>
        public static byte[] RawStringToBin(string value)
        {
            if (string.IsNullOrEmpty(value))
                return new byte[0];

            var result = new byte[value.Length];
            for (int i = 0; i < value.Length; ++i)
                result[i] = (byte)value[i];
            return result;
        }

        /// <summary>
        /// One char per byte, with the byte as the char code (0 to 255).
        /// </summary>
        public static string BinToRawString(byte[] value)
        {
            if (value == null || value.Length == 0)
                return "";

            var chars = new char[value.Length];
            for (int i = 0; i < value.Length; ++i)
                chars[i] = (char)value[i];
            return new string(chars);
        }

        /// <summary>
        /// ASCII bytes; chars outside ASCII become '?'.
        /// </summary>
        public static byte[] AsciiStringToBin(string value)
        {
            if (string.IsNullOrEmpty(value))
                return new byte[0];
            return Encoding.ASCII.GetBytes(value);
        }

        /// <summary>
        /// ASCII text; bytes above 127 become '?'.
        /// </summary>
        public static string BinToAsciiString(byte[] value)
        {
            if (value == null || value.Length == 0)
                return "";
            return Encoding.ASCII.GetString(value);
        }

        /// <summary>
        /// Two uppercase hex digits per byte with separator between bytes. Example: {0x0A, 0xFF}
        /// with ":" gives "0A:FF".
        /// </summary>
        public static string BinToHexString(byte[] value, string separator = "")
        {
            if (value == null || value.Length == 0)
                return "";

            bool hasSeparator = !string.IsNullOrEmpty(separator);
            var sb = new StringBuilder(value.Length * (hasSeparator ? 2 + separator.Length : 2));
            for (int i = 0; i < value.Length; ++i)
            {
                if (hasSeparator && i > 0)
                    sb.Append(separator);
                sb.Append(HexDigits[value[i] >> 4]);
                sb.Append(HexDigits[value[i] & 0x0F]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads pairs of hex digits of either case. Anything that is not a hex digit, such as
        /// spaces, dashes or colons, is skipped as a separator, and a "0x" before the digits is
        /// dropped. A lone digit left at the end is read as the low half of a last byte. Example:
        /// "0a ff 1" gives {0x0A, 0xFF, 0x01}.
        /// </summary>
        public static byte[] HexStringToBin(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return new byte[0];

            int start = 0;
            while (start < hex.Length && char.IsWhiteSpace(hex[start]))
                start++;
            if (start + 1 < hex.Length && hex[start] == '0' && (hex[start + 1] == 'x' || hex[start + 1] == 'X'))
                start += 2;

            using (var buffer = new UByteBuffer())
            {
                int high = -1;
                for (int i = start; i < hex.Length; ++i)
                {
                    int digit = HexValue(hex[i]);
                    if (digit < 0)
                        continue;

                    if (high < 0)
                    {
                        high = digit;
                    }
                    else
                    {
                        buffer.Append((byte)((high << 4) | digit));
                        high = -1;
                    }
                }
                if (high >= 0)
                    buffer.Append((byte)high);
                return buffer.ReadAll();
            }
        }

        /// <summary>
        /// The value of a hex digit of either case, or -1 for any other char.
        /// </summary>
        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'A' && c <= 'F')
                return c - 'A' + 10;
            if (c >= 'a' && c <= 'f')
                return c - 'a' + 10;
            return -1;
        }

        /// <summary>
        /// Parses an octet string, the hex text that UOctets and the pack 'H' format write, into
        /// its bytes. Example: "48 69" gives the two bytes of "Hi".
        /// </summary>
        public static byte[] Op(string octets)
        {
            return HexStringToBin(octets);
        }

        public static string Base64Encode(byte[] value)
        {
            if (value == null || value.Length == 0)
                return "";
            return Convert.ToBase64String(value);
        }

        /// <summary>
        /// Throws FormatException on text that is not base 64.
        /// </summary>
        public static byte[] Base64Decode(string value)
        {
            if (string.IsNullOrEmpty(value))
                return new byte[0];
            return Convert.FromBase64String(value);
        }

        /// <summary>
        /// A hex dump of length bytes from offset: each line shows the offset in hex, sixteen
        /// bytes in hex and the same bytes as text, with '.' for anything unprintable. Lines end
        /// with "\n". Example: "Hi!" gives "00000000  48 69 21" padded to the text column, then
        /// "  |Hi!|".
        /// </summary>
        public static string Expand(byte[] data, int offset, int length)
        {
            if (data == null || offset < 0 || offset >= data.Length || length <= 0)
                return "";

            if (length > data.Length - offset)
                length = data.Length - offset;

            const int perLine = 16;
            using (var sb = new UStringBuilder())
            {
                for (int line = 0; line < length; line += perLine)
                {
                    int count = Math.Min(perLine, length - line);
                    sb.Append(line.ToString("X8"));
                    sb.Append("  ");
                    for (int i = 0; i < perLine; ++i)
                    {
                        if (i == perLine / 2)
                            sb.Append(" ");
                        if (i < count)
                        {
                            byte b = data[offset + line + i];
                            sb.Append(HexDigits[b >> 4]);
                            sb.Append(HexDigits[b & 0x0F]);
                            sb.Append(" ");
                        }
                        else
                        {
                            sb.Append("   ");
                        }
                    }
                    sb.Append(" |");
                    for (int i = 0; i < count; ++i)
                    {
                        byte b = data[offset + line + i];
                        sb.Append(b >= 0x20 && b < 0x7F ? (char)b : '.');
                    }
                    sb.Append("|\n");
                }
                return sb.ToString();
            }
        }

        #endregion

        #region Tags

        /// <summary>
        /// The four chars of a 32-bit tag, most significant byte first, each byte as a char code.
        /// Example: 0x41505049 gives "APPI". Tb is the reverse.
        /// </summary>
        public static string Bt(uint value)
        {
            var chars = new char[4];
            for (int i = 0; i < 4; ++i)
                chars[i] = (char)((value >> (24 - i * 8)) & 0xFF);
            return new string(chars);
        }

        /// <summary>
        /// The first four bytes as tag text, one char per byte; missing bytes become '\0'.
        /// </summary>
        public static string Bt(byte[] value)
        {
            return Bt((uint)TagFromBytes(value, 4));
        }

        /// <summary>
        /// The eight chars of a 64-bit tag, most significant byte first.
        /// </summary>
        public static string Bt64(ulong value)
        {
            var chars = new char[8];
            for (int i = 0; i < 8; ++i)
                chars[i] = (char)((value >> (56 - i * 8)) & 0xFF);
            return new string(chars);
        }

        /// <summary>
        /// The first eight bytes as tag text, one char per byte; missing bytes become '\0'.
        /// </summary>
        public static string Bt64(byte[] value)
        {
            return Bt64(TagFromBytes(value, 8));
        }

        /// <summary>
        /// A 32-bit tag from its text: the first char is the most significant byte, only the low
        /// eight bits of each char count, and text shorter than four chars is padded with zero
        /// bytes at the end. Example: "APPI" gives 0x41505049.
        /// </summary>
        public static uint Tb(string value)
        {
            return (uint)TagFromString(value, 4);
        }

        /// <summary>
        /// A 64-bit tag from its text, built like Tb from the first eight chars.
        /// </summary>
        public static ulong Tb64(string value)
        {
            return TagFromString(value, 8);
        }

        private static ulong TagFromString(string value, int size)
        {
            ulong result = 0;
            for (int i = 0; i < size; ++i)
            {
                result <<= 8;
                if (value != null && i < value.Length)
                    result |= (byte)value[i];
            }
            return result;
        }

        private static ulong TagFromBytes(byte[] value, int size)
        {
            ulong result = 0;
            for (int i = 0; i < size; ++i)
            {
                result <<= 8;
                if (value != null && i < value.Length)
                    result |= value[i];
            }
            return result;
        }

        #endregion

        #region Checksums

        public static ushort Crc16(this byte[] data)
        {
            return UCrc16.ComputeChecksum(data ?? EmptyArray);
        }

        /// <summary>
        /// The standard CRC-32 (as zip uses) as a signed value.
        /// </summary>
        public static int Crc32(this byte[] data)
        {
            return unchecked((int)UCrc32.Compute(data ?? EmptyArray));
        }

        /// <summary>
        /// The ISO CRC-64 as a signed value.
        /// </summary>
        public static long Crc64(this byte[] data)
        {
            return unchecked((long)UCrc64Iso.Compute(data ?? EmptyArray));
        }

        public static uint Hash32Xx(this byte[] data)
        {
            return UHashXx.Hash32(data ?? EmptyArray);
        }

        #endregion

        #region Compression

        /// <summary>
        /// Gzip compression; Decompress is the reverse.
        /// </summary>
        public static byte[] Compress(byte[] raw)
        {
            raw ??= EmptyArray;
            using (var memory = new MemoryStream())
            {
                // The gzip stream is closed before ToArray so its footer is written.
                using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                {
                    gzip.Write(raw, 0, raw.Length);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Reverses Compress. Data that is not gzip throws InvalidDataException.
        /// </summary>
        public static byte[] Decompress(byte[] compressed)
        {
            if (compressed == null || compressed.Length == 0)
                return new byte[0];

            using (var input = new MemoryStream(compressed))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// LZ4 compression into a self-describing block that records the original length;
        /// DecompressLz4 is the reverse.
        /// </summary>
        public static byte[] CompressLz4(byte[] raw)
        {
            return LZ4Pickler.Pickle(raw ?? EmptyArray);
        }

        /// <summary>
        /// Reverses CompressLz4. Data that CompressLz4 did not make throws.
        /// </summary>
        public static byte[] DecompressLz4(byte[] compressed)
        {
            if (compressed == null || compressed.Length == 0)
                return new byte[0];
            return LZ4Pickler.Unpickle(compressed);
        }

        #endregion

        #region Bits

        /// <summary>
        /// Bits are counted from the highest bit of byte 0, so index 10 is mask 0x20 in byte 1.
        /// Gives false when the index is outside the data.
        /// </summary>
        public static bool GetBit(UByteString binary, int index)
        {
            if (!BitPosition(binary, index, out int pos, out byte mask))
                return false;
            return (binary.Data[pos] & mask) != 0;
        }

        /// <summary>
        /// Sets the bit to one. Gives false, changing nothing, when the index is outside the data.
        /// </summary>
        public static bool SetBit(UByteString binary, int index)
        {
            return SetBit(binary, index, true);
        }

        /// <summary>
        /// Sets the bit to value. Gives false, changing nothing, when the index is outside the
        /// data.
        /// </summary>
        public static bool SetBit(UByteString binary, int index, bool value)
        {
            if (!BitPosition(binary, index, out int pos, out byte mask))
                return false;

            if (value)
                binary.Data[pos] |= mask;
            else
                binary.Data[pos] &= (byte)~mask;
            return true;
        }

        public static bool ClearBit(UByteString binary, int index)
        {
            return SetBit(binary, index, false);
        }

        public static bool InvertBit(UByteString binary, int index)
        {
            if (!BitPosition(binary, index, out int pos, out byte mask))
                return false;

            binary.Data[pos] ^= mask;
            return true;
        }

        /// <summary>
        /// Sets every bit to value. Gives false for empty data.
        /// </summary>
        public static bool FillBit(UByteString binary, bool value)
        {
            if (binary == null || binary.Length == 0)
                return false;

            byte fill = value ? (byte)0xFF : (byte)0;
            byte[] data = binary.Data;
            for (int i = 0; i < data.Length; ++i)
                data[i] = fill;
            return true;
        }

        private static bool BitPosition(UByteString binary, int index, out int pos, out byte mask)
        {
            pos = 0;
            mask = 0;
            if (binary == null || index < 0)
                return false;

            pos = index >> 3;
            if (pos >= binary.Length)
                return false;

            mask = (byte)(0x80 >> (index & 7));
            return true;
        }

        #endregion
    }
}

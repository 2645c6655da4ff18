using System;
using System.IO;
using System.Text;

namespace Sputnik.LBinary
{
    /// <summary>
    /// The base-N text forms of byte strings: base 32 (RFC 4648), basE91, base 65536 (one char
    /// per two bytes) and Ascii85. Each From method skips whitespace and chars outside its
    /// alphabet, so wrapped or indented text decodes as well.
    /// </summary>
    public static class UBaseN
    {
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        private const string Base91Alphabet =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!#$%&()*+,./:;<=>?@[]^_`{|}~\"";

        /// <summary>
        /// Base 65536 writes each pair of bytes as one code point from this plane start on, and a
        /// lone last byte as a code point from Base65536Tail on.
        /// </summary>
        private const int Base65536Pair = 0x20000;
        private const int Base65536Tail = 0x1500;

        private static readonly int[] Base32Values = BuildValues(Base32Alphabet);
        private static readonly int[] Base91Values = BuildValues(Base91Alphabet);

        private static int[] BuildValues(string alphabet)
        {
            var values = new int[128];
            for (int i = 0; i < values.Length; ++i)
                values[i] = -1;
            for (int i = 0; i < alphabet.Length; ++i)
                values[alphabet[i]] = i;
            return values;
        }

        private static int ValueOf(int[] values, char c)
        {
            return c < values.Length ? values[c] : -1;
        }

        #region Base 32

        /// <summary>
        /// Eight chars per five bytes, padded with '=' to a multiple of eight. Example: "foobar"
        /// gives "MZXW6YTBOI======".
        /// </summary>
        public static string ToBase32(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "";

            var sb = new StringBuilder((data.Length + 4) / 5 * 8);
            int buffer = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    sb.Append(Base32Alphabet[(buffer >> (bits - 5)) & 0x1F]);
                    bits -= 5;
                }
                buffer &= (1 << bits) - 1;
            }
            if (bits > 0)
                sb.Append(Base32Alphabet[(buffer << (5 - bits)) & 0x1F]);
            while (sb.Length % 8 != 0)
                sb.Append('=');
            return sb.ToString();
        }

        /// <summary>
        /// Letters of either case are read; padding ends the data.
        /// </summary>
        public static byte[] FromBase32(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new byte[0];

            using (var output = new MemoryStream(text.Length * 5 / 8))
            {
                int buffer = 0;
                int bits = 0;
                foreach (char ch in text)
                {
                    if (ch == '=')
                        break;

                    int value = ValueOf(Base32Values, char.ToUpperInvariant(ch));
                    if (value < 0)
                        continue;

                    buffer = (buffer << 5) | value;
                    bits += 5;
                    if (bits >= 8)
                    {
                        output.WriteByte((byte)(buffer >> (bits - 8)));
                        bits -= 8;
                        buffer &= (1 << bits) - 1;
                    }
                }
                return output.ToArray();
            }
        }

        #endregion

        #region Base 91

        /// <summary>
        /// basE91: thirteen or fourteen bits at a time become two chars of a 91-char alphabet, so
        /// the text is about 23% longer than the data.
        /// </summary>
        public static string ToBase91(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "";

            var sb = new StringBuilder(data.Length * 16 / 13 + 2);
            int queue = 0;
            int bits = 0;
            foreach (byte b in data)
            {
                queue |= b << bits;
                bits += 8;
                if (bits > 13)
                {
                    int value = queue & 8191;
                    if (value > 88)
                    {
                        queue >>= 13;
                        bits -= 13;
                    }
                    else
                    {
                        value = queue & 16383;
                        queue >>= 14;
                        bits -= 14;
                    }
                    sb.Append(Base91Alphabet[value % 91]);
                    sb.Append(Base91Alphabet[value / 91]);
                }
            }
            if (bits > 0)
            {
                sb.Append(Base91Alphabet[queue % 91]);
                if (bits > 7 || queue > 90)
                    sb.Append(Base91Alphabet[queue / 91]);
            }
            return sb.ToString();
        }

        public static byte[] FromBase91(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new byte[0];

            using (var output = new MemoryStream(text.Length * 14 / 16 + 1))
            {
                int value = -1;
                int queue = 0;
                int bits = 0;
                foreach (char ch in text)
                {
                    int digit = ValueOf(Base91Values, ch);
                    if (digit < 0)
                        continue;

                    if (value < 0)
                    {
                        value = digit;
                        continue;
                    }

                    value += digit * 91;
                    queue |= value << bits;
                    bits += (value & 8191) > 88 ? 13 : 14;
                    do
                    {
                        output.WriteByte((byte)queue);
                        queue >>= 8;
                        bits -= 8;
                    } while (bits > 7);
                    value = -1;
                }
                if (value >= 0)
                    output.WriteByte((byte)(queue | (value << bits)));
                return output.ToArray();
            }
        }

        #endregion

        #region Base 65536

        /// <summary>
        /// Each two bytes, first byte high, become the code point 0x20000 plus their value (a
        /// surrogate pair in the string); a lone last byte becomes 0x1500 plus its value. Example:
        /// {0x00, 0x01, 0x02} gives U+20001 then U+1502.
        /// </summary>
        public static string ToBase65536(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "";

            var sb = new StringBuilder(data.Length + 1);
            int i = 0;
            for (; i + 1 < data.Length; i += 2)
                sb.Append(char.ConvertFromUtf32(Base65536Pair + ((data[i] << 8) | data[i + 1])));
            if (i < data.Length)
                sb.Append((char)(Base65536Tail + data[i]));
            return sb.ToString();
        }

        /// <summary>
        /// Code points outside the two ranges ToBase65536 writes are skipped, and decoding stops
        /// after a lone-byte code point.
        /// </summary>
        public static byte[] FromBase65536(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new byte[0];

            using (var output = new MemoryStream(text.Length))
            {
                for (int i = 0; i < text.Length; ++i)
                {
                    int codePoint;
                    if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                    {
                        codePoint = char.ConvertToUtf32(text[i], text[i + 1]);
                        i++;
                    }
                    else
                    {
                        codePoint = text[i];
                    }

                    if (codePoint >= Base65536Pair && codePoint < Base65536Pair + 0x10000)
                    {
                        int value = codePoint - Base65536Pair;
                        output.WriteByte((byte)(value >> 8));
                        output.WriteByte((byte)value);
                    }
                    else if (codePoint >= Base65536Tail && codePoint < Base65536Tail + 0x100)
                    {
                        output.WriteByte((byte)(codePoint - Base65536Tail));
                        break;
                    }
                }
                return output.ToArray();
            }
        }

        #endregion

        #region Ascii85

        /// <summary>
        /// Adobe's form: five chars from '!' to 'u' per four bytes, 'z' for four zero bytes, and
        /// the text between "&lt;~" and "~&gt;". Example: "Man " gives "&lt;~9jqo^~&gt;".
        /// </summary>
        public static string ToAscii85(byte[] data)
        {
            data ??= new byte[0];
            var sb = new StringBuilder(data.Length * 5 / 4 + 8);
            sb.Append("<~");
            for (int i = 0; i < data.Length; i += 4)
            {
                int count = Math.Min(4, data.Length - i);
                uint tuple = 0;
                for (int j = 0; j < 4; ++j)
                    tuple = (tuple << 8) | (j < count ? data[i + j] : (byte)0);

                if (tuple == 0 && count == 4)
                {
                    sb.Append('z');
                    continue;
                }

                var digits = new char[5];
                for (int j = 4; j >= 0; --j)
                {
                    digits[j] = (char)('!' + tuple % 85);
                    tuple /= 85;
                }
                sb.Append(digits, 0, count + 1);
            }
            sb.Append("~>");
            return sb.ToString();
        }

        /// <summary>
        /// The "&lt;~" and "~&gt;" marks are optional. A group that overflows 32 bits throws
        /// FormatException.
        /// </summary>
        public static byte[] FromAscii85(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new byte[0];

            int start = text.IndexOf("<~", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 2;
            int end = text.IndexOf("~>", start, StringComparison.Ordinal);
            if (end < 0)
                end = text.Length;

            using (var output = new MemoryStream(text.Length * 4 / 5 + 4))
            {
                var group = new int[5];
                int count = 0;
                for (int i = start; i < end; ++i)
                {
                    char ch = text[i];
                    if (ch == 'z' && count == 0)
                    {
                        for (int j = 0; j < 4; ++j)
                            output.WriteByte(0);
                        continue;
                    }
                    if (ch < '!' || ch > 'u')
                        continue;

                    group[count++] = ch - '!';
                    if (count == 5)
                    {
                        WriteAscii85Group(output, group, 4);
                        count = 0;
                    }
                }
                if (count > 1)
                {
                    // A short last group is padded with the highest digit and only count - 1
                    // bytes of it are kept.
                    for (int j = count; j < 5; ++j)
                        group[j] = 84;
                    WriteAscii85Group(output, group, count - 1);
                }
                return output.ToArray();
            }
        }

        private static void WriteAscii85Group(Stream output, int[] group, int bytes)
        {
            ulong tuple = 0;
            for (int j = 0; j < 5; ++j)
                tuple = tuple * 85 + (ulong)group[j];
            if (tuple > uint.MaxValue)
                throw new FormatException("Ascii85 group out of range");

            for (int j = 0; j < bytes; ++j)
                output.WriteByte((byte)(tuple >> (24 - j * 8)));
        }

        #endregion
    }
}

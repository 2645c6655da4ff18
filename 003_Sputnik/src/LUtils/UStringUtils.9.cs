using System;
using System.Collections.Generic;
using System.Text;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Text encodings of strings: base 32, 64, 65536 and 91, Ascii85, uuencode and
    /// quoted-printable decoding. Text is turned into bytes with USpk.SpkEncoding before encoding,
    /// and decoded bytes are read back with it. Malformed input decodes to an empty string.
    /// </summary>
    public static partial class UStringUtils
    {
        #region Base32

        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        /// <summary>
        /// Base32 (RFC 4648) with '=' padding to a multiple of 8 characters: "foo" gives
        /// "MZXW6===".
        /// </summary>
        public static string Encode32(string str)
        {
            return Encode32(USpk.SpkEncoding.GetBytes(str ?? Empty));
        }

        /// <summary>
        /// Base32 (RFC 4648) of raw bytes.
        /// </summary>
        public static string Encode32(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return Empty;
            }

            var sb = new StringBuilder((data.Length + 4) / 5 * 8);
            var buffer = 0;
            var bits = 0;
            foreach (var b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    sb.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }

            if (bits > 0)
            {
                sb.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
            }

            while (sb.Length % 8 != 0)
            {
                sb.Append('=');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Decodes Base32 text; letters of either case are accepted, whitespace is skipped and
        /// decoding stops at the first '='.
        /// </summary>
        public static string Decode32(string str)
        {
            var data = Decode32Bytes(str);
            return data == null ? Empty : USpk.SpkEncoding.GetString(data);
        }

        private static byte[] Decode32Bytes(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            var output = new List<byte>(str.Length * 5 / 8);
            var buffer = 0;
            var bits = 0;
            foreach (var c in str)
            {
                if (c == '=')
                {
                    break;
                }

                if (char.IsWhiteSpace(c))
                {
                    continue;
                }

                var value = Base32Alphabet.IndexOf(char.ToUpperInvariant(c));
                if (value < 0)
                {
                    return null;
                }

                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    output.Add((byte)(buffer >> (bits - 8)));
                    bits -= 8;
                }
            }

            return output.ToArray();
        }

        #endregion

        #region Base64

        /// <summary>
        /// Base64 with '=' padding.
        /// </summary>
        public static string Encode64(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            return Convert.ToBase64String(USpk.SpkEncoding.GetBytes(str));
        }

        /// <summary>
        /// Decodes Base64. In strict mode the text must be well-formed Base64 (whitespace
        /// allowed). Otherwise characters outside the alphabet are skipped, the URL-safe '-' and
        /// '_' stand for '+' and '/', and missing padding is tolerated.
        /// </summary>
        public static string Decode64(string str, bool strict)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            try
            {
                if (strict)
                {
                    return USpk.SpkEncoding.GetString(Convert.FromBase64String(str));
                }

                var clean = new StringBuilder(str.Length + 3);
                foreach (var c in str)
                {
                    if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/')
                    {
                        clean.Append(c);
                    }
                    else if (c == '-')
                    {
                        clean.Append('+');
                    }
                    else if (c == '_')
                    {
                        clean.Append('/');
                    }
                }

                // A single left-over character carries no whole byte.
                if (clean.Length % 4 == 1)
                {
                    clean.Length--;
                }

                while (clean.Length % 4 != 0)
                {
                    clean.Append('=');
                }

                return USpk.SpkEncoding.GetString(Convert.FromBase64String(clean.ToString()));
            }
            catch (FormatException)
            {
                return Empty;
            }
        }

        #endregion

        #region Base65536

        private const int Base65536PairBase = 0x20000;
        private const int Base65536ByteBase = 0x1500;

        /// <summary>
        /// Base65536: every two bytes become one code point of plane 2 (U+20000 to U+2FFFF, a
        /// surrogate pair in the string) and an odd last byte one of U+1500 to U+15FF. The text is
        /// short in characters, not in UTF-16 units.
        /// </summary>
        public static string Encode65536(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var data = USpk.SpkEncoding.GetBytes(str);
            var sb = new StringBuilder(data.Length + 1);
            var i = 0;
            for (; i + 1 < data.Length; i += 2)
            {
                sb.Append(char.ConvertFromUtf32(Base65536PairBase + (data[i] << 8 | data[i + 1])));
            }

            if (i < data.Length)
            {
                sb.Append((char)(Base65536ByteBase + data[i]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Decodes Base65536 text made by Encode65536; whitespace is skipped.
        /// </summary>
        public static string Decode65536(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var output = new List<byte>(str.Length);
            var ended = false;
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (char.IsWhiteSpace(c))
                {
                    continue;
                }

                // Nothing may follow the single-byte character.
                if (ended)
                {
                    return Empty;
                }

                if (char.IsHighSurrogate(c) && i + 1 < str.Length && char.IsLowSurrogate(str[i + 1]))
                {
                    var cp = char.ConvertToUtf32(c, str[++i]) - Base65536PairBase;
                    if (cp < 0 || cp > 0xFFFF)
                    {
                        return Empty;
                    }

                    output.Add((byte)(cp >> 8));
                    output.Add((byte)cp);
                }
                else if (c >= Base65536ByteBase && c <= Base65536ByteBase + 0xFF)
                {
                    output.Add((byte)(c - Base65536ByteBase));
                    ended = true;
                }
                else
                {
                    return Empty;
                }
            }

            return USpk.SpkEncoding.GetString(output.ToArray());
        }

        #endregion

        #region Base91

        private const string Base91Alphabet =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!#$%&()*+,./:;<=>?@[]^_`{|}~\"";

        /// <summary>
        /// basE91: bits are taken 13 at a time (14 when the 13-bit value is small enough) and
        /// written as two characters of a 91-character alphabet.
        /// </summary>
        public static string Encode91(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var data = USpk.SpkEncoding.GetBytes(str);
            var sb = new StringBuilder(data.Length * 16 / 13 + 2);
            var b = 0;
            var n = 0;
            foreach (var octet in data)
            {
                b |= octet << n;
                n += 8;
                if (n > 13)
                {
                    var v = b & 8191;
                    if (v > 88)
                    {
                        b >>= 13;
                        n -= 13;
                    }
                    else
                    {
                        v = b & 16383;
                        b >>= 14;
                        n -= 14;
                    }

                    sb.Append(Base91Alphabet[v % 91]);
                    sb.Append(Base91Alphabet[v / 91]);
                }
            }

            if (n > 0)
            {
                sb.Append(Base91Alphabet[b % 91]);
                if (n > 7 || b > 90)
                {
                    sb.Append(Base91Alphabet[b / 91]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Decodes basE91; characters outside the alphabet are skipped.
        /// </summary>
        public static string Decode91(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var output = new List<byte>(str.Length);
            var v = -1;
            var b = 0;
            var n = 0;
            foreach (var c in str)
            {
                var d = Base91Alphabet.IndexOf(c);
                if (d < 0)
                {
                    continue;
                }

                if (v < 0)
                {
                    v = d;
                    continue;
                }

                v += d * 91;
                b |= v << n;
                n += (v & 8191) > 88 ? 13 : 14;
                do
                {
                    output.Add((byte)b);
                    b >>= 8;
                    n -= 8;
                } while (n > 7);

                v = -1;
            }

            if (v >= 0)
            {
                output.Add((byte)(b | v << n));
            }

            return USpk.SpkEncoding.GetString(output.ToArray());
        }

        #endregion

        #region Ascii85

        /// <summary>
        /// Ascii85: four bytes become five characters from '!' to 'u', a group of four zero bytes
        /// becomes 'z', and a last group of n bytes gives n + 1 characters. No "&lt;~" "~&gt;"
        /// delimiters are added.
        /// </summary>
        public static string EncodeAscii85(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var data = USpk.SpkEncoding.GetBytes(str);
            var sb = new StringBuilder(data.Length * 5 / 4 + 5);
            var group = new char[5];
            for (var i = 0; i < data.Length; i += 4)
            {
                var count = Math.Min(4, data.Length - i);
                uint value = 0;
                for (var k = 0; k < 4; k++)
                {
                    value = (value << 8) | (k < count ? data[i + k] : (byte)0);
                }

                if (value == 0 && count == 4)
                {
                    sb.Append('z');
                    continue;
                }

                for (var k = 4; k >= 0; k--)
                {
                    group[k] = (char)('!' + value % 85);
                    value /= 85;
                }

                sb.Append(group, 0, count + 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Decodes Ascii85; optional "&lt;~" and "~&gt;" delimiters and whitespace are skipped.
        /// </summary>
        public static string DecodeAscii85(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var text = str.Trim();
            if (text.StartsWith("<~", StringComparison.Ordinal))
            {
                text = text.Substring(2);
            }

            var endMark = text.IndexOf("~>", StringComparison.Ordinal);
            if (endMark >= 0)
            {
                text = text.Substring(0, endMark);
            }

            var output = new List<byte>(text.Length * 4 / 5 + 4);
            var digits = new int[5];
            var count = 0;
            foreach (var c in text)
            {
                if (char.IsWhiteSpace(c))
                {
                    continue;
                }

                if (c == 'z' && count == 0)
                {
                    output.Add(0);
                    output.Add(0);
                    output.Add(0);
                    output.Add(0);
                    continue;
                }

                if (c < '!' || c > 'u')
                {
                    return Empty;
                }

                digits[count++] = c - '!';
                if (count == 5)
                {
                    AddAscii85Group(output, digits, 5);
                    count = 0;
                }
            }

            if (count == 1)
            {
                return Empty;
            }

            if (count > 1)
            {
                // A short group is padded with the highest digit and gives count - 1 bytes.
                for (var k = count; k < 5; k++)
                {
                    digits[k] = 84;
                }

                AddAscii85Group(output, digits, count);
            }

            return USpk.SpkEncoding.GetString(output.ToArray());
        }

        private static void AddAscii85Group(List<byte> output, int[] digits, int count)
        {
            ulong value = 0;
            for (var k = 0; k < 5; k++)
            {
                value = value * 85 + (ulong)digits[k];
            }

            var bytes = count - 1;
            for (var k = 0; k < bytes; k++)
            {
                output.Add((byte)(value >> (24 - 8 * k)));
            }
        }

        #endregion

        #region UU

        /// <summary>
        /// uuencode: lines of up to 45 bytes, each starting with its length character, then every
        /// three bytes as four characters ('`' for zero); a "`" line closes the data. With
        /// withHeader the text is wrapped in "begin 644 data" and "end" lines.
        /// </summary>
        public static string EncodeUU(string str, bool withHeader)
        {
            var data = USpk.SpkEncoding.GetBytes(str ?? Empty);
            var sb = new StringBuilder(data.Length * 4 / 3 + data.Length / 45 * 2 + 32);
            if (withHeader)
            {
                sb.Append("begin 644 data\n");
            }

            for (var line = 0; line < data.Length; line += 45)
            {
                var count = Math.Min(45, data.Length - line);
                sb.Append(UUChar(count));
                for (var i = 0; i < count; i += 3)
                {
                    var b0 = data[line + i];
                    var b1 = i + 1 < count ? data[line + i + 1] : (byte)0;
                    var b2 = i + 2 < count ? data[line + i + 2] : (byte)0;
                    sb.Append(UUChar(b0 >> 2));
                    sb.Append(UUChar(((b0 << 4) | (b1 >> 4)) & 63));
                    sb.Append(UUChar(((b1 << 2) | (b2 >> 6)) & 63));
                    sb.Append(UUChar(b2 & 63));
                }

                sb.Append('\n');
            }

            sb.Append("`\n");
            if (withHeader)
            {
                sb.Append("end\n");
            }

            return sb.ToString();
        }

        private static char UUChar(int value)
        {
            return value == 0 ? '`' : (char)(32 + value);
        }

        /// <summary>
        /// Decodes uuencoded text, with or without the "begin" and "end" lines.
        /// </summary>
        public static string DecodeUU(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var output = new List<byte>(str.Length * 3 / 4);
            var lines = str.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            foreach (var rawLine in lines)
            {
                var line = rawLine;
                if (line.Length == 0)
                {
                    continue;
                }

                if (line.StartsWith("begin ", StringComparison.Ordinal))
                {
                    continue;
                }

                if (line == "end")
                {
                    break;
                }

                var count = (line[0] - 32) & 63;
                if (count == 0)
                {
                    // The zero-length line ends the data.
                    break;
                }

                var pos = 1;
                for (var k = 0; k < count; k += 3)
                {
                    var c0 = UUValue(line, pos);
                    var c1 = UUValue(line, pos + 1);
                    var c2 = UUValue(line, pos + 2);
                    var c3 = UUValue(line, pos + 3);
                    pos += 4;

                    output.Add((byte)((c0 << 2) | (c1 >> 4)));
                    if (k + 1 < count) output.Add((byte)((c1 << 4) | (c2 >> 2)));
                    if (k + 2 < count) output.Add((byte)((c2 << 6) | c3));
                }
            }

            return USpk.SpkEncoding.GetString(output.ToArray());
        }

        private static int UUValue(string line, int index)
        {
            return index < line.Length ? (line[index] - 32) & 63 : 0;
        }

        #endregion

        #region Quoted-printable

        /// <summary>
        /// Decodes quoted-printable text: "=XX" is the byte XX (hex, either case) and "=" at the
        /// end of a line is a soft break that joins the lines. An "=" not followed by either is
        /// kept. The bytes are read back with USpk.SpkEncoding, the encoding
        /// QuotedPrintableEncode writes.
        /// </summary>
        public static string QuotedPrintableDecode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            var encoding = USpk.SpkEncoding;
            var output = new List<byte>(str.Length);
            var literal = new StringBuilder();

            void FlushLiteral()
            {
                if (literal.Length > 0)
                {
                    output.AddRange(encoding.GetBytes(literal.ToString()));
                    literal.Clear();
                }
            }

            var i = 0;
            while (i < str.Length)
            {
                var c = str[i];
                if (c != '=')
                {
                    literal.Append(c);
                    i++;
                    continue;
                }

                if (i + 2 < str.Length && UCharUtils.IsXDigit(str[i + 1]) && UCharUtils.IsXDigit(str[i + 2]))
                {
                    FlushLiteral();
                    output.Add((byte)(AlphaNumericToDigit(str[i + 1]) * 16 + AlphaNumericToDigit(str[i + 2])));
                    i += 3;
                    continue;
                }

                // Soft line break: "=" followed by optional blanks and a line end.
                var j = i + 1;
                while (j < str.Length && (str[j] == ' ' || str[j] == '\t'))
                {
                    j++;
                }

                if (j < str.Length && (str[j] == '\r' || str[j] == '\n'))
                {
                    i = j + (str[j] == '\r' && j + 1 < str.Length && str[j + 1] == '\n' ? 2 : 1);
                    continue;
                }

                if (j == str.Length)
                {
                    i = j;
                    continue;
                }

                literal.Append(c);
                i++;
            }

            FlushLiteral();
            return encoding.GetString(output.ToArray());
        }

        #endregion
    }
}

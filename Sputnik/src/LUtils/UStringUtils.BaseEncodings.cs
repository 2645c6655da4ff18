using System;
using System.Collections.Generic;
using System.Text;
using Sputnik.LBinary;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Text encodings of strings: base 32, 64, 65536 and 91, Ascii85, uuencode and
    /// quoted-printable decoding. Text is turned into bytes with USpk.SpkEncoding before encoding,
    /// and decoded bytes are read back with it. Base 32, 65536 and 91, Ascii85 and uuencode are
    /// the codecs UByteString uses (UBaseN, UUEncoder), so text and binary forms read each other.
    /// </summary>
    public static partial class UStringUtils
    {
        #region Base32

        /// <summary>
        /// Base32 (RFC 4648) with '=' padding to a multiple of 8 characters: "foo" gives
        /// "MZXW6===". The same codec as UByteString's (UBaseN), so the two read each other.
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
            return UBaseN.ToBase32(data);
        }

        /// <summary>
        /// Decodes Base32 text; letters of either case are accepted, other characters are skipped
        /// and decoding stops at the first '='.
        /// </summary>
        public static string Decode32(string str)
        {
            return USpk.SpkEncoding.GetString(UBaseN.FromBase32(str));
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

        /// <summary>
        /// Base65536: every two bytes become one code point of plane 2 (U+20000 to U+2FFFF, a
        /// surrogate pair in the string) and an odd last byte one of U+1500 to U+15FF. The text is
        /// short in characters, not in UTF-16 units. The same codec as UByteString's (UBaseN).
        /// </summary>
        public static string Encode65536(string str)
        {
            return UBaseN.ToBase65536(USpk.SpkEncoding.GetBytes(str ?? Empty));
        }

        /// <summary>
        /// Decodes Base65536 text; characters outside the two ranges are skipped and decoding
        /// stops after the single-byte character.
        /// </summary>
        public static string Decode65536(string str)
        {
            return USpk.SpkEncoding.GetString(UBaseN.FromBase65536(str));
        }

        #endregion

        #region Base91

        /// <summary>
        /// basE91: bits are taken 13 at a time (14 when the 13-bit value is small enough) and
        /// written as two characters of a 91-character alphabet. The same codec as UByteString's
        /// (UBaseN).
        /// </summary>
        public static string Encode91(string str)
        {
            return UBaseN.ToBase91(USpk.SpkEncoding.GetBytes(str ?? Empty));
        }

        /// <summary>
        /// Decodes basE91; characters outside the alphabet are skipped.
        /// </summary>
        public static string Decode91(string str)
        {
            return USpk.SpkEncoding.GetString(UBaseN.FromBase91(str));
        }

        #endregion

        #region Ascii85

        /// <summary>
        /// Ascii85 in Adobe's form, as UByteString writes it (UBaseN): four bytes become five
        /// characters from '!' to 'u', a group of four zero bytes becomes 'z', a last group of n
        /// bytes gives n + 1 characters, and the text stands between "&lt;~" and "~&gt;".
        /// </summary>
        public static string EncodeAscii85(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Empty;
            }

            return UBaseN.ToAscii85(USpk.SpkEncoding.GetBytes(str));
        }

        /// <summary>
        /// Decodes Ascii85; the "&lt;~" and "~&gt;" delimiters are optional and whitespace is
        /// skipped. A group that overflows 32 bits makes the whole text decode to "".
        /// </summary>
        public static string DecodeAscii85(string str)
        {
            try
            {
                return USpk.SpkEncoding.GetString(UBaseN.FromAscii85(str));
            }
            catch (FormatException)
            {
                return Empty;
            }
        }

        #endregion

        #region UU

        /// <summary>
        /// uuencode (UUEncoder, as UByteString uses): lines of up to 45 bytes, each starting with
        /// its length character, then every three bytes as four characters ('`' for zero); a "`"
        /// line closes the data. With withHeader the text is wrapped in "begin 644 data" and
        /// "end" lines.
        /// </summary>
        public static string EncodeUU(string str, bool withHeader)
        {
            return UUEncoder.EncodeLines(USpk.SpkEncoding.GetBytes(str ?? Empty), withHeader);
        }

        /// <summary>
        /// Decodes uuencoded text, with or without the "begin" and "end" lines.
        /// </summary>
        public static string DecodeUU(string str)
        {
            return USpk.SpkEncoding.GetString(UUEncoder.Decode(str));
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
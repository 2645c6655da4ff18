using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using HashDepot;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LHashers;
using Sputnik.LString;
using Sputnik.LString.UScanf;
using Sputnik.UParser.LSpk;
using static Sputnik.LString.ULua;

namespace Sputnik.LUtils
{
    /// <summary>
    /// A set of routines for manipulating strings.
    /// </summary>
    public static partial class UStringUtils
    {
        /// <summary>
        /// Converts text representation of time to seconds.
        /// </summary>
        /// <param name="value">A string to be converted, of converts as hh:mm:ss</param>
        /// <returns>Returns total seconds.</returns>
        public static UInt64 TextToSeconds(string value)
        {
            // Splits on ':' and reads fields from the right, so "90" is 90 seconds, "1:30" is 90
            // seconds and "1:00:00" is 3600 seconds.
            string[] chunks = value.Split(':');

            // Drops one leading zero from each field, so "05" becomes "5"; a field of a single "0"
            // is left as it is.
            for (var i = 0; i < chunks.Length; ++i)
            {
                var chunk = chunks[i];

                if (chunk.Length <= 1 || chunk[0] != '0')
                {
                    continue;
                }

                chunks[i] = chunk.Substring(1);
            }

            // A value with no ':' is a count of seconds.
            var sec = chunks.Length >= 1 ? StringToUInt64(chunks[chunks.Length - 1]) : 0;
            var min = chunks.Length >= 2 ? StringToUInt64(chunks[chunks.Length - 2]) : 0;
            // Up to seven fields are read: year, month, week, day, hour, minute, second. Extra
            // fields further to the left are ignored.
            var hour = chunks.Length >= 3 ? StringToUInt64(chunks[chunks.Length - 3]) : 0;
            var day = chunks.Length >= 4 ? StringToUInt64(chunks[chunks.Length - 4]) : 0;
            var week = chunks.Length >= 5 ? StringToUInt64(chunks[chunks.Length - 5]) : 0;
            var month = chunks.Length >= 6 ? StringToUInt64(chunks[chunks.Length - 6]) : 0;
            var year = chunks.Length >= 7 ? StringToUInt64(chunks[chunks.Length - 7]) : 0;

            // Fixed unit lengths are used: a month is 4 weeks (2419200 s) and a year is 12 such
            // months (29030400 s). For example "1:0:0:0:0:0" is 1 month, or 2419200 seconds.
            var iTime = sec;

            // Unsigned products and sums wrap around on overflow, because the method runs in an
            // unchecked context by default.
            iTime += min * 60;
            iTime += hour * 3600;
            iTime += day * 86400;
            iTime += week * 604800;
            iTime += month * 2419200;
            iTime += year * 29030400;

            return iTime;
        }
        /// <summary>
        /// 32-bit hash function for a string.
        /// </summary>
        /// <param name="strText">String to hash</param>
        /// <returns>32-bit hash checksum</returns>
        public static UInt32 Hash32(this string strText)
        {
            var hash = (uint)0;
            var text = strText;

            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                // Computes hash * 31 + c in unsigned 32-bit arithmetic that wraps on overflow. For
                // "ab" the steps are 97, then 97*31+98 = 3105.
                hash = (hash << 5) - hash + c;
                // ANDing a value with itself leaves it unchanged.
                hash = (hash & hash);
            }

            return hash;
        }
        /// <summary>
        /// 64-bit hash function for a string, folded from a SHA-256 digest.
        /// </summary>
        /// <param name="strText">String to hash</param>
        /// <returns>64-bit hash checksum</returns>
        public static UInt64 Hash64(this string strText)
        {
            var hash = 0uL;

            // Null and empty input both return 0, without hashing.
            if (string.IsNullOrEmpty(strText))
            {
                return hash;
            }

            var bytes = USpk.SpkEncoding.GetBytes(strText);
            var crypt = new SHA256Managed();
            var shashBytes = crypt.ComputeHash(bytes);
            // Folds the 32-byte SHA-256 digest into 64 bits by XORing the 8-byte words at offsets
            // 0, 8 and 24. Bytes 16 to 23 are not used.
            var hash1 = UBitConverter.ToUInt64(shashBytes, 0);
            var hash2 = UBitConverter.ToUInt64(shashBytes, 8);
            var hash3 = UBitConverter.ToUInt64(shashBytes, 24);

            hash = hash1 ^ hash2 ^ hash3;

            return hash;
        }
        /// <summary>
        /// XxHash 32-bit
        /// </summary>
        /// <param name="strText">String to hash</param>
        /// <returns>XxHash 32 bit checksum</returns>
        public static UInt32 Hash32Xx(string strText)
        {
            var hash = 0u;

            // Null and empty input return 0 here and are never passed to the xxHash routine.
            if (string.IsNullOrEmpty(strText))
            {
                return hash;
            }

            var bytes = USpk.SpkEncoding.GetBytes(strText);

            return UHashXx.Hash32(bytes);
        }
        /// <summary>
        /// XxHash 64-bit
        /// </summary>
        /// <param name="strText">String to hash</param>
        /// <returns>XxHash 64 bit checksum</returns>
        public static UInt64 Hash64Xx(string strText)
        {
            var hash = 0uL;

            // Null and empty input return 0 here and are never passed to the xxHash routine.
            if (string.IsNullOrEmpty(strText))
            {
                return hash;
            }

            var bytes = USpk.SpkEncoding.GetBytes(strText);

            return UHashXx.Hash64(bytes);
        }
        /// <summary>
        /// Checks if hash are equals
        /// </summary>
        /// <param name="expected">The expected hash, it must be a good hash, that wasn't changed by a third party</param>
        /// <param name="given">The given hash, it can be changed or not by a third party</param>
        /// <returns>True if hash are equals, else false</returns>
        public static bool HashEquels(string expected, string given)
        {
            // Throws if either argument is null. When the lengths differ it returns at once, so
            // only the length is compared in that case.
            if (expected.Length != given.Length)
            {
                return false;
            }

            // Operation code 2 stores the character-wise XOR of the two strings in eXor. Equal
            // strings give a result made entirely of zero characters.
            var eXor = new USv(USvType.Null, null);

            //Makes a xor vop
            USv.DoStrVop(2, eXor, expected, given);

            // Checks that the XOR result kept the full length before inspecting it.
            var eXOrString = eXor.ToString();

            //Checks if hash has same size.
            if (eXOrString.Length != expected.Length)
            {
                return false;
            }

            // ORs every character of the XOR result into eXorOr without stopping early, so the
            // loop always visits every position. It is zero only when all characters matched.
            var eXorOr = 0L;

            //Logical or to check if it is equal to zero
            for (var i = eXOrString.Length - 1; i >= 0; i--)
            {
                eXorOr |= eXOrString[i];
            }

            return eXorOr == 0;
        }
        /// <summary>
        /// Computes a 16-bit cyclic redundancy checksum from string.
        /// </summary>
        /// <param name="str">String to compute checksums from.</param>
        /// <returns>Returns a 16-bit cyclic redundancy checksum.</returns>
        public static UInt16 Crc16(string str)
        {
            // Like the other digest helpers, text is encoded with USpk.SpkEncoding, so a checksum
            // depends on that encoding as well as on the text.
            var bytes = USpk.SpkEncoding.GetBytes(str);

            return UCrc16.ComputeChecksum(bytes);
        }
        /// <summary>
        /// Computes a 32-bit cyclic redundancy checksum from string.
        /// </summary>
        /// <param name="str">String to compute checksums from.</param>
        /// <returns>Returns a 32-bit cyclic redundancy checksum.</returns>
        public static Int32 Crc32(string str)
        {
            using (var cCrc32 = new UCrc32())
            {
                var bytes = USpk.SpkEncoding.GetBytes(str);
                var result = cCrc32.ComputeHash(bytes);

                // Reads the four bytes of the digest, most significant first, as a signed value.
                // A negative result is possible.
                return UBitConverter.ToInt32(result, UEndian.Big, 0);
            }
        }
        /// <summary>
        /// Computes a 64-bit cyclic redundancy checksum from string.
        /// Algorithmn: crc64-iso
        /// </summary>
        /// <param name="str">String to compute checksums from.</param>
        /// <returns>Returns a 64-bit cyclic redundancy checksum.</returns>
        public static Int64 Crc64(string str)
        {
            using (var cCrc64 = new UCrc64Iso())
            {
                var bytes = USpk.SpkEncoding.GetBytes(str);
                var result = cCrc64.ComputeHash(bytes);

                // Reads the first eight bytes of the digest as a signed value, so a negative
                // result is possible.
                return UBitConverter.ToInt64(result, UEndian.Big, 0);
            }
        }
        /// <summary>
        /// Compute SHA-1 digest of string.
        /// </summary>
        /// <param name="text">Text to compute</param>
        /// <returns>SHA-1 digest of string.</returns>
        public static string Sha1(string text)
        {
            using (var algorithm = new SHA1CryptoServiceProvider())
            {
                var bytes = USpk.SpkEncoding.GetBytes(text);
                // Hex text with the '-' separators removed: 40 characters for the 20-byte digest.
                // Letter case is whatever UBitConverter.ToString produces.
                var sha1 = UBitConverter.ToString(algorithm.ComputeHash(bytes)).Replace("-", "");

                return sha1;
            }
        }
        /// <summary>
        /// Compute SHA-256 digest of string.
        /// </summary>
        /// <param name="strData">Text to compute</param>
        /// <returns>SHA-256 digest of string.</returns>
        public static string Sha256(string strData)
        {
            using (var hash = new SHA256Managed())
            {
                var bytes = USpk.SpkEncoding.GetBytes(strData);

                var message = hash.ComputeHash(bytes);

                // Lowercase hex, two characters per byte, giving 64 characters. Building the text
                // by repeated concatenation makes a new string on each step.
                return
                    message.Aggregate(
                        "", (current, x) => current + string.Format("{0:x2}", x));
            }
        }
        /// <summary>
        /// Compute SHA-384 digest of string.
        /// </summary>
        /// <param name="strData">Text to compute</param>
        /// <returns>SHA-384 digest of string.</returns>
        public static string Sha384(this string strData)
        {
            using (var hash = new SHA384Managed())
            {
                var bytes = USpk.SpkEncoding.GetBytes(strData);
                var message = hash.ComputeHash(bytes);

                // Lowercase hex, two characters per byte, giving 96 characters.
                return message.Aggregate("", (current, x) => current + string.Format("{0:x2}", x));
            }
        }
        /// <summary>
        /// Compute SHA-512 digest of string.
        /// </summary>
        /// <param name="strData">Text to compute</param>
        /// <returns>SHA-512 digest of string.</returns>
        public static string Sha512(this string strData)
        {
            using (var hash = new SHA512Managed())
            {
                var bytes = USpk.SpkEncoding.GetBytes(strData);
                var message = hash.ComputeHash(bytes);

                // Lowercase hex, two characters per byte, giving 128 characters.
                return message.Aggregate("", (current, x) => current + string.Format("{0:x2}", x));
            }
        }
        /// <summary>
        /// Compute MD5 digest of string.
        /// </summary>
        /// <param name="input">Text to compute</param>
        /// <returns>MD5 digest of string.</returns>
        public static string Md5(string input)
        {
            // Create a new instance of the MD5 object.
            using (var md5 = MD5.Create())
            {
                var inputBytes = USpk.SpkEncoding.GetBytes(input);

                // Convert the input string to a byte array and compute the hash.
                var hash = md5.ComputeHash(inputBytes);

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                using (var strBuilder = new UStringBuilder())
                {
                    foreach (var bChar in hash)
                    {
                        // Two upper-case hex digits per byte, so a byte below 0x10 keeps its
                        // leading zero.
                        strBuilder.Append(UHexUtils.ConvHex(bChar, 2));
                    }

                    // Return the hexadecimal string.
                    return strBuilder.ToString();
                }
            }
        }
        /// <summary>
        /// Checks if starts with 0x (Hexadecimal Prefix).
        /// </summary>
        /// <param name="value">String to check</param>
        /// <returns>True if it starts with the prefix</returns>
        public static bool StartsWith0X(string value)
        {
            // Null input throws. Input shorter than two characters cannot hold the prefix.
            if (value.Length < 2)
            {
                return false;
            }
            // Accepts both "0x" and "0X". Only the second character is folded to lower case.
            return value[0] == '0' && UCharUtils.ToLower(value[1]) == 'x';
        }
        /// <summary>
        /// Checks if starts with 0b (Binary Prefix).
        /// </summary>
        /// <param name="value">String to check</param>
        /// <returns>True if it starts with the prefix</returns>
        public static bool StartsWith0B(string value)
        {
            // Null input throws. Input shorter than two characters cannot hold the prefix.
            if (value.Length < 2)
            {
                return false;
            }

            // Accepts both "0b" and "0B". This prefix is not checked by the number parsers in this
            // class.
            return value[0] == '0' && UCharUtils.ToLower(value[1]) == 'b';
        }
        /// <summary>
        /// Converts string to a character
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Returns character</returns>
        public static char StringToChar(string str)
        {
            // Null or empty input gives '\0'. Otherwise only the first character is kept.
            return !string.IsNullOrEmpty(str) ? str[0] : '\0';
        }
        /// <summary>
        /// Converts string to a boolean
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Returns boolean</returns>
        public static bool StringToBoolean(string str)
        {
            // Case-insensitive match for "true". Every other text, including "1" or " true", is
            // false; null throws.
            return str.ToLower() == "true";
        }
        /// <summary>
        /// Converts string to a float
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Returns float</returns>
        public static float StringToFloat(string str)
        {
            // Surrounding whitespace is removed before the prefix test, so "  0x1F" is read as
            // hex.
            str = str.Trim();

            //Convert Hexa to number
            if (StartsWith0X(str))
            {
                try
                {
                    // Hex input is read as a whole 64-bit integer. "0x1F" gives 31, and fraction
                    // digits are not allowed. Bad or overflowing hex gives 0.
                    var fResult = Convert.ToInt64(str, 16);

                    return fResult;
                }
                catch
                {
                    return 0;
                }
            }

            //Regular number
            if (!float.TryParse(str, out var f))
            {
                return 0;
            }

            return f;
        }
        /// <summary>
        /// Converts string to a double
        /// </summary>
        /// <param name="str">String data</param>
        /// <returns>Returns double</returns>
        public static double StringToDouble(string str)
        {
            // Surrounding whitespace is removed before the prefix test.
            str = str.Trim();

            //Convert Hexa to number
            if (StartsWith0X(str))
            {
                try
                {
                    // Hex input is read as a signed 64-bit integer, then widened to double. Values
                    // above 2^53 can lose precision.
                    var fResult = Convert.ToInt64(str, 16);

                    return fResult;
                }
                catch
                {
                    return 0;
                }
            }

            //Regular number
            if (!double.TryParse(str, out var f))
            {
                return 0;
            }

            return f;
        }
        /// <summary>
        /// Converts string to a signed byte (8-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns signed byte</returns>
        public static sbyte StringToSByte(string str, bool resolveFloat = false)
        {
            // The 64-bit result is truncated to its low 8 bits, so 300 becomes 44 and 200 becomes
            // -56.
            return (sbyte)StringToInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a signed short (16-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns signed short</returns>
        public static short StringToInt16(string str, bool resolveFloat = false)
        {
            // The 64-bit result is truncated to its low 16 bits.
            return (short)StringToInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a signed int (32-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns signed int</returns>
        public static int StringToInt32(this string str, bool resolveFloat = false)
        {
            // The 64-bit result is truncated to its low 32 bits, so values beyond the int range
            // wrap.
            return (int)StringToInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a signed long (64-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <param name="cutSuffix">True to drop the last character, a literal's type suffix such as the u of 0x1Fu</param>
        /// <returns>Returns signed long</returns>
        public static long StringToInt64(string str, bool resolveFloat = false, bool cutSuffix = false)
        {
            // Null input throws. Surrounding whitespace is ignored.
            str = str.Trim();
            if (cutSuffix && str.Length > 0)
                str = str.Substring(0, str.Length - 1);

            //Convert Hexa to number
            if (StartsWith0X(str))
            {
                try
                {
                    // Convert.ToInt64 with base 16 accepts the "0x" prefix. Sixteen hex digits
                    // with the top bit set give a negative value, so "0xFFFFFFFFFFFFFFFF" is -1.
                    var iResult = Convert.ToInt64(str, 16);

                    return iResult;
                }
                catch
                {
                    return 0;
                }
            }

            //Regular number
            if (long.TryParse(str, out var i))
            {
                return i;
            }

            if (resolveFloat && double.TryParse(str, out double f))
            {
                // The cast drops the fraction toward zero, so "-2.9" gives -2. Out-of-range
                // doubles produce an unspecified value.
                return (long)f;
            }

            // Any text that cannot be parsed, including the empty string, gives 0; there is no
            // error signal.
            return 0;
        }
        /// <summary>
        /// Converts string to a unsigned byte (8-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns unsigned byte</returns>
        public static byte StringToByte(string str, bool resolveFloat = false)
        {
            // The 64-bit result is truncated to its low 8 bits, so 256 becomes 0.
            return (byte)StringToUInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a unsigned short (16-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns unsigned short</returns>
        public static ushort StringToUInt16(string str, bool resolveFloat = false)
        {
            return (ushort)StringToUInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a unsigned int (32-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <returns>Returns unsigned int</returns>
        public static uint StringToUInt32(string str, bool resolveFloat = false)
        {
            return (uint)StringToUInt64(str, resolveFloat);
        }
        /// <summary>
        /// Converts string to a unsigned long (64-bit)
        /// </summary>
        /// <param name="str">String data</param>
        /// <param name="resolveFloat">True to resolve float, otherwise false</param>
        /// <param name="cutSuffix">True to drop the last character, a literal's type suffix such as the u of 0x1Fu</param>
        /// <returns>Returns unsigned long</returns>
        public static ulong StringToUInt64(string str, bool resolveFloat = false, bool cutSuffix = false)
        {
            // Null input throws. Surrounding whitespace is ignored.
            str = str.Trim();
            if (cutSuffix && str.Length > 0)
                str = str.Substring(0, str.Length - 1);

            //Convert Hexa to number
            if (StartsWith0X(str))
            {
                try
                {
                    var iResult = Convert.ToUInt64(str, 16);

                    return iResult;
                }
                catch
                {
                    return 0;
                }
            }

            //Regular number
            if (ulong.TryParse(str, out var i))
            {
                return i;
            }

            if (resolveFloat && double.TryParse(str, out double f))
            {
                // The cast drops the fraction. Negative or out-of-range doubles produce an
                // unspecified value.
                return (ulong)f;
            }

            return 0;
        }
        /// <summary>
        /// Get a choise from a text data.
        /// </summary>
        /// <param name="text">Text to get a line</param>
        /// <param name="lineNo">Current number index</param>
        /// <returns>found choice</returns>
        public static string GetLine(string text, int lineNo)
        {
            // Line numbers are 1-based. Zero or a negative number gives an empty string.
            var iIndex = lineNo - 1;

            if (iIndex < 0)
            {
                return Empty;
            }

            // StringReader treats "\r\n", "\n" and "\r" as line ends and strips them. A number
            // past the last line gives an empty string.
            using (var reader = new StringReader(text))
            {
                var index = 0;

                while (reader.ReadLine() is {} strLine)
                {
                    index++;

                    if (index == lineNo)
                    {
                        return strLine;
                    }
                }
            }

            return Empty;
        }
        /// <summary>
        /// Get a choise from a lines data.
        /// </summary>
        /// <param name="lines">Lines to get a line</param>
        /// <param name="lineNo">Current number index</param>
        /// <returns>found choice</returns>
        public static string GetLine(string[] lines, int lineNo)
        {
            // Null input, and numbers outside 1..Length, give an empty string instead of throwing.
            if (lines == null)
            {
                return Empty;
            }

            if (lineNo < 1 || lines.Length < lineNo)
            {
                return Empty;
            }

            return lines[lineNo - 1];
        }
        /// <summary>
        /// Converts a string to a list of lines.
        /// </summary>
        /// <param name="text">Text to split</param>
        /// <returns>A array of strings of lines</returns>
        public static string[] GetLines(string text)
        {
            // Line ends are recognized as in StringReader.ReadLine. A trailing line end does not
            // add an empty last line, and empty text gives an empty array.
            List<string> lines = new List<string>();

            using (var reader = new StringReader(text))
            {
                while (reader.ReadLine() is {} strLine)
                {
                    lines.Add(strLine);
                }
            }

            return lines.ToArray();
        }
        /// <summary>
        /// Gen tabs base on a amount of tabs
        /// </summary>
        /// <param name="iTabs">Amount of tabs</param>
        /// <returns>Generated tabs</returns>
        public static string GenTabs(int iTabs)
        {
            return GenTabs('\t', iTabs);
        }
        /// <summary>
        /// Gen tabs base on a amount of tabs
        /// </summary>
        /// <param name="tab">Tab character</param>
        /// <param name="iTabs">Amount of tabs</param>
        /// <returns>Generated tabs</returns>
        public static string GenTabs(char tab, int iTabs)
        {
            using (var tabStr = new UStringBuilder())
            {
                // A count of zero or less gives an empty string.
                for (var i = 0; i < iTabs; i++)
                {
                    tabStr.Append(tab);
                }

                return tabStr.ToString();
            }
        }
        /// <summary>
        /// Makes a string that has the size of the given length.
        /// </summary>
        /// <param name="toPad">Text to pad</param>
        /// <param name="padWidth">Pad width</param>
        /// <param name="padWith">To pad with</param>
        /// <returns>A string</returns>
        public static string PadLeft(string toPad, int padWidth, char padWith = ' ')
        {
            //No padding needed
            if (toPad.Length >= padWidth)
            {
                return Copy(toPad);
            }

            //Compute left over padding width if there is any
            var iPadCount = padWidth - toPad.Length;

            //Error
            if (iPadCount <= 0)
            {
                return Copy(toPad);
            }

            var strPadding = StrNew(padWith, iPadCount);

            //Make the padding
            return strPadding + toPad;
        }
        /// <summary>
        /// Makes a string that has the size of the given length.
        /// </summary>
        /// <param name="toPad">Text to pad</param>
        /// <param name="padWidth">Pad width</param>
        /// <param name="padWith">To pad with</param>
        /// <returns>A string</returns>
        public static string PadRight(string toPad, int padWidth, char padWith = ' ')
        {
            //No padding needed
            if (toPad.Length >= padWidth)
            {
                return Copy(toPad);
            }

            //Compute left over padding width if there is any
            var iPadCount = padWidth - toPad.Length;

            //Error
            if (iPadCount <= 0)
            {
                return Copy(toPad);
            }

            var strPadding = StrNew(padWith, iPadCount);

            //Make the padding
            return toPad + strPadding;
        }
        /// <summary>
        /// Wraps a string at a given widht before break string.
        /// </summary>
        /// <param name="input">Text to wrap</param>
        /// <param name="breakStr">Break string</param>
        /// <param name="width">Width to wrap</param>
        /// <returns>Returns wrapped string</returns>
        public static string WordWrap(string input, string breakStr, int width)
        {
            return WordWrap(input, breakStr, width, false);
        }
        /// <summary>
        /// Wraps a string at a given widht before break string.
        /// </summary>
        /// <param name="input">Text to wrap</param>
        /// <param name="breakStr">Break string</param>
        /// <param name="width">Width to wrap</param>
        /// <param name="cutWords">Force cut words</param>
        /// <returns>Returns wrapped string</returns>
        public static string WordWrap(string input, string breakStr, int width, bool cutWords)
        {
            // A negative width is treated as 0.
            if (width < 0)
            {
                width = 0;
            }

            var cutLen = width;

            // Empty input or an empty break string gives an empty result. A width of 0 with
            // cutWords set does the same.
            if (input.Length == 0)
            {
                return Empty;
            }

            if (breakStr.Length == 0)
            {
                return Empty;
            }

            if (cutLen == 0 & cutWords)
            {
                return Empty;
            }

            //Single char
            if (breakStr.Length == 1 && !cutWords)
            {
                var strResult = Copy(input, 0, input.Length);

                using (var brk = new UCharPtr(strResult))
                {
                    int i, lastSpace;

                    var startOfLine = lastSpace = 0;

                    for (i = 0; i < input.Length; ++i)
                    {
                        // An existing break character starts a new line and resets the width
                        // count.
                        if (input[i] == breakStr[0])
                        {
                            lastSpace = startOfLine = i + 1;
                        }
                        else if (input[i] == ' ')
                        {
                            // A space past the width limit becomes the break itself.
                            if (i - startOfLine >= cutLen)
                            {
                                brk[i] = breakStr[0];
                                startOfLine = i + 1;
                            }

                            lastSpace = i;
                        }
                        else if (i - startOfLine >= cutLen && startOfLine != lastSpace)
                        {
                            brk[lastSpace] = breakStr[0];
                            startOfLine = lastSpace + 1;
                        }
                    }
                }

                return strResult;
            }

            using (var strResult = new UStringBuilder())
            {
                // iLauns counts how many more breaks are still allowed. It starts at about length
                // / width + 1, or at the whole length when the width is 0.
                var iLauns = 0;

                //Support limit a max lauch if word dont fit inside the width
                if (cutLen > 0)
                {
                    iLauns = input.Length / cutLen + 1;
                }
                else
                {
                    iLauns = input.Length;
                }

                var iSoFar = 0;

                //Regular
                int iPos, iWidthPos, iStartOfLine, iLastSpace;

                iWidthPos = iStartOfLine = iLastSpace = 0;

                for (iPos = 0; iPos < input.Length; ++iPos)
                {
                    if (iLauns <= 0)
                    {
                        // When the allowance runs out, it is renewed from what is left of the
                        // input. With a width of 0 this is a division by zero.
                        iLauns = (input.Length - iPos) / cutLen + 1;
                    }

                    //Custom breaking char
                    if (input[iPos] == breakStr[0] && iPos + breakStr.Length <= input.Length &&
                        StartsWith(input, breakStr, iPos))
                    {
                        strResult.Append(SubStr(input, iStartOfLine, iPos - iStartOfLine + breakStr.Length));
                        iSoFar += iPos - iStartOfLine + breakStr.Length;

                        iPos += breakStr.Length - 1;
                        iWidthPos = iStartOfLine = iPos + 1;
                        iLauns--;
                    }
                    //New Line
                    else if (input[iPos] == ' ')
                    {
                        //Context
                        if (iPos - iStartOfLine >= cutLen)
                        {
                            // A space past the limit ends the line there. The space is replaced by
                            // breakStr.
                            strResult.Append(SubStr(input, iStartOfLine, iPos - iStartOfLine));
                            iSoFar += iPos - iStartOfLine;

                            strResult.Append(breakStr);
                            iSoFar += breakStr.Length;

                            iStartOfLine = iPos + 1;
                            iLauns--;
                        }

                        iLastSpace = iPos;
                    }
                    else if ((iPos - iStartOfLine >= cutLen & cutWords && iStartOfLine >= iLastSpace))
                    {
                        strResult.Append(SubStr(input, iStartOfLine, iPos - iStartOfLine));
                        iSoFar += iPos - iStartOfLine;

                        strResult.Append(breakStr);
                        iSoFar += breakStr.Length;

                        iStartOfLine = iLastSpace = iPos;
                        iLauns--;
                    }
                    else if (iPos - iStartOfLine >= cutLen && iStartOfLine < iLastSpace)
                    {
                        // Breaks at the last space seen. The text after that space carries on into
                        // the next line.
                        strResult.Append(SubStr(input, iStartOfLine, iLastSpace - iStartOfLine));
                        iSoFar += iLastSpace - iStartOfLine;

                        strResult.Append(breakStr);
                        iSoFar += breakStr.Length;

                        iStartOfLine = iLastSpace = iLastSpace + 1;
                        iLauns--;
                    }
                }

                // The remaining text after the last break is appended.
                if (iStartOfLine != iPos)
                {
                    strResult.Append(SubStr(input, iStartOfLine, iPos - iStartOfLine));
                    iSoFar += iPos - iStartOfLine;
                }

                // Sets the character at iSoFar to '\0', then only the first iSoFar characters are
                // returned.
                strResult[iSoFar] = '\0';

                var strFinalResult = strResult.ToString(0, iSoFar);

                return strFinalResult;
            }
        }
        /// <summary>
        /// Counts text words.
        /// </summary>
        /// <param name="input">Input text</param>
        /// <returns>Number of words</returns>
        public static UAv Words(string input)
        {
            // Only punctuation that actually occurs in the input is trimmed from the ends of each
            // word.
            var punctuation = input.Where(char.IsPunctuation).Distinct().ToArray();
            // Split() with no arguments splits on every whitespace character. Runs of whitespace
            // leave empty entries, and those stay in the result.
            var words       = input.Split().Select(x => x.Trim(punctuation)).ToArray();

            return new UAv(words);
        }
        /// <summary>
        /// Switch all cases on a text.
        /// </summary>
        /// <param name="text">Input text</param>
        /// <returns>A output text with cases</returns>
        public static string SwitchCase(string text)
        {
            // Every character is flipped: upper case goes to lower, and anything else goes through
            // ToUpper. Characters without case are unchanged.
            using (var textWithCases = new UStringBuilder(text))
            {
                for (var i = 0; i < text.Length; ++i)
                {
                    if (UCharUtils.IsUpper(textWithCases[i]))
                    {
                        textWithCases[i] = UCharUtils.ToLower(textWithCases[i]);
                    }
                    else
                    {
                        textWithCases[i] = UCharUtils.ToUpper(textWithCases[i]);
                    }
                }

                return textWithCases.ToString();
            }
        }
        /// <summary>
        /// Generate a random string with specified length
        /// </summary>
        /// <param name="length">Length to generate</param>
        /// <returns>A gen string</returns>
        public static string GenerateRandomString(int length)
        {
            // The shared random generator is locked because System.Random is not safe for
            // concurrent use.
            lock (UMathUtils.RandomLock)
            {
                var nextRandom = Empty;

                for (var i = 0; i < length; ++i)
                {
                    // Each character has an even chance of being a lowercase letter 'a'-'z'
                    // (97..122) or a digit '0'-'9' (48..57); the upper bounds are inclusive. This
                    // generator is not cryptographic.
                    var iType = UMathUtils.Random.Next(1, 2) == 1
                                    ? UMathUtils.Random.Next(97, 122)
                                    : UMathUtils.Random.Next(48, 57);

                    nextRandom += ((char)iType).ToString();
                }

                return nextRandom;
            }
        }
        /// <summary>
        /// Scans a string.
        /// </summary>
        /// <param name="subject">Subject to scan.</param>
        /// <param name="fmt">Scan formatter.</param>
        /// <returns>Returns a list sprintf values</returns>
        public static UAv Scanf(string subject, string fmt)
        {
            var size = 0;

            return Scanf(subject, fmt, out size);
        }
        /// <summary>
        /// Scans a string.
        /// </summary>
        /// <param name="subject">Subject to scan.</param>
        /// <param name="fmt">Scan formatter.</param>
        /// <param name="size">Optional lookup reference (out)</param>
        /// <returns>Returns a list sprintf values</returns>
        public static UAv Scanf(string subject, string fmt, out int size)
        {
            var fields = new UAv();

            // MyScanf.Parse returns the size and fills MyScanf.Results. Results are copied out
            // immediately after parsing.
            size = MyScanf.Parse(subject, fmt);

            foreach (var sv in MyScanf.Results)
            {
                fields.Push(sv);
            }

            return fields;
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(string format, params USv[] args)
        {
            using (var textOut = new UStringBuilder())
            {
                USprintf.Print(textOut, format, args);
                var result = textOut.ToString();

                return result;
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(this string format, params object[] args)
        {
            using (var textOut = new UStringBuilder())
            {
                var items = new USv[args.Length];

                for (var i = 0; i < args.Length; ++i)
                {
                    var item = args[i];

                    // USv arguments are passed through as they are. Any other object is wrapped in
                    // a new USv.
                    if (item is USv)
                    {
                        items[i] = item as USv;
                    }
                    else
                    {
                        items[i] = new USv(item);
                    }
                }

                USprintf.Print(textOut, format, items);
                var result = textOut.ToString();

                return result;
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(string format)
        {
            using (var textOut = new UStringBuilder())
            {
                USprintf.Print(textOut, format);
                var result = textOut.ToString();

                return result;
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(USv format)
        {
            if (format.Type == USvType.Array)
            {
                var formatAv    = format.GetArray();
                // An array used as the format is flattened first: hash entries are joined with
                // "\n" and list items with " ".
                var textToPrint = formatAv.IsHash ? formatAv.JoinHash("\n") : formatAv.JoinArray(" ");
                return Sprintf(textToPrint);
            }
            else
            {
                var textResult = format.ToString();
                return Sprintf(textResult);
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(UAv format)
        {
            using (var textOut = new UStringBuilder())
            {
                var textToPrint = format.IsHash ? format.JoinHash("\n") : format.JoinArray(" ");
                USprintf.Print(textOut, textToPrint);
                var result = textOut.ToString();

                return result;
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Other arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(string format, UAv args)
        {
            using (var formatting = new USv {Data = format, Type = USvType.String})
            {
                var textResult = Sprintf(formatting, args);

                // The format value is cleared before the using block disposes of it.
                formatting.SetValueNull();

                return textResult;
            }
        }
        /// <summary>
        /// Formats a text with match and putting in the value.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="arr">Other arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintf(USv format, UAv arr)
        {
            using (var textOut = new UStringBuilder())
            {
                // A list gives each element as one printf argument. A hash formats the format once
                // per entry, with the key and value as the two arguments.
                if (!arr.IsHash)
                {
                    var args = new USv[arr.Count];

                    for (var i = 0; i < arr.Count; i++)
                    {
                        args[i] = arr[i];
                    }

                    if (format.Type == USvType.Array)
                    {
                        var formatAv    = format.GetArray();
                        var textToPrint = formatAv.IsHash ? formatAv.JoinHash("\n") : formatAv.JoinArray(" ");
                        textOut.Append(Sprintf(textToPrint, args));
                    }
                    else
                    {
                        var textResult = format.ToString();
                        textOut.Append(Sprintf(textResult, args));
                    }

                    return textOut.ToString();
                }

                // The Sep, Begin and End keys are options, not data. They are read here and
                // skipped in the loop below.
                var sep   = arr.KeyExists(USprintf.Sep)   ? arr.Get(USprintf.Sep) : null;
                var begin = arr.KeyExists(USprintf.Begin) ? arr.Get(USprintf.Begin) : null;
                var end   = arr.KeyExists(USprintf.End)   ? arr.Get(USprintf.End) : null;

                var cur = 1;
                var max = arr.Count - ((USv) sep != null ? 1 : 0) - ((USv) begin != null ? 1 : 0) - ((USv) end != null ? 1 : 0);

                foreach (var item in arr.GetHash())
                {
                    if (item.Key == USprintf.Sep || item.Key == USprintf.Begin || item.Key == USprintf.End)
                    {
                        // Option keys do not advance the position counter, so cur < max holds
                        // for every entry but the last wherever the options appear.
                        continue;
                    }

                    var args = new[] {new USv(item.Key), item.Value};

                    if ((USv) begin != null)
                    {
                        textOut.Append(begin.ToString());
                    }

                    if (format.Type == USvType.Array)
                    {
                        var formatAv    = format.GetArray();
                        var textToPrint = formatAv.IsHash ? formatAv.JoinHash("\n") : formatAv.JoinArray(" ");
                        USprintf.Print(textOut, textToPrint, args);
                    }
                    else
                    {
                        var textResult = format.ToString();
                        USprintf.Print(textOut, textResult, args);
                    }

                    // With a separator, End is appended after each entry and the separator goes
                    // between entries. Without one, each entry ends with End and then "\n".
                    if ((USv) sep != null)
                    {
                        if ((USv) end != null)
                        {
                            textOut.Append(end.ToString());
                        }

                        if (cur < max)
                        {
                            textOut.Append(sep.ToString());
                        }
                    }
                    else
                    {
                        if ((USv) end != null)
                        {
                            textOut.Append(end.ToString());
                        }

                        textOut.Append("\n");
                    }

                    cur++;
                }

                return textOut.ToString();
            }
        }
        /// <summary>
        /// Formats a text with match and by converting heximal values in each number into decimal.
        /// </summary>
        /// <param name="format">Format</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintfh(string format)
        {
            return USprintfh.Format(format);
        }
        /// <summary>
        /// Formats a text with match and by converting heximal values in each number into decimal.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Other arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintfh(string format, UAv args)
        {
            return USprintfh.Format(format, args);
        }
        /// <summary>
        /// Formats a text with match and by converting heximal values in each number into decimal.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Other arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintfh(string format, params USv[] args)
        {
            return USprintfh.Format(format, args);
        }
        /// <summary>
        /// Formats a text with match and by converting heximal values in each number into decimal.
        /// </summary>
        /// <param name="format">Format</param>
        /// <param name="args">Other arguments</param>
        /// <returns>Returns formatted text</returns>
        public static string Sprintfh(string format, params object[] args)
        {
            return USprintfh.Format(format, args);
        }
        /// <summary>
        /// Matchs a string for the given pattern.
        /// </summary>
        /// <param name="str">Subject to get the match.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="index">Index to start match.</param>
        /// <returns>Returns a list match results.</returns>
        public static ULuaRet Match(string str, string pattern, int index = 0)
        {
            var state = new ULuaState();

            // The pushed values are the argument layout that StrMatch reads: the first slot is
            // left empty, followed by the subject, the pattern and the start position.
            state.ArgVars.Push(new USv());             //Args size
            state.ArgVars.Push(new USv(str));          //Get reference
            state.ArgVars.Push(new USv(pattern));      //Get pattern
            // The start index goes through SpkPosToLua before the match runs, while GMatch uses
            // PosRelatSpk for the same argument.
            state.ArgVars.Push(new USv(ULua.SpkPosToLua(index))); //Get start index

            var ret = ULua.StrMatch(state);

            if (state.ErrorTriggered)
            {
                // On error the state is disposed of, and its last error is returned with the error
                // flag set.
                var error = new ULuaRet(state.LastError, true);

                state.Dispose();

                return error;
            }

            var retVal = state.ReturnArgs(ret);

            state.Dispose();

            return retVal;
        }
        /// <summary>
        /// Matchs a string for the given pattern for a iteration.
        /// </summary>
        /// <param name="str">Subject to get the match.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="asKeypair">Return results as keypair.</param>
        /// <param name="index">Index to start match.</param>
        /// <returns>Returns a list match results.</returns>
        public static ULuaRet GMatch(string str, string pattern, bool asKeypair = false, int index = 0)
        {
            var state = new ULuaState();

            state.ArgVars.Push(new USv());                           //Args size
            state.ArgVars.Push(new USv(str));                        //Get reference
            state.ArgVars.Push(new USv(pattern));                    //Get pattern
            state.ArgVars.Push(new USv(ULua.PosRelatSpk(index, str.Length))); //Get start index

            var ret = ULua.StrGMatch(state);

            if (state.ErrorTriggered)
            {
                var error = new ULuaRet(state.LastError, true);

                state.Dispose();

                return error;
            }

            // The true argument makes ReturnArgs gather every iteration result. asKeypair chooses
            // whether pairs are returned as keys and values.
            var retVal = state.ReturnArgs(ret, true, asKeypair);

            state.Dispose();

            return retVal;
        }
        /// <summary>
        /// Find a string position over a string subject.
        /// </summary>
        /// <param name="str">Subject to be serached.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="index">Index to begin search.</param>
        /// <param name="plain">If plain is true then pattern parm is threat as plain text, not as regex.</param>
        /// <returns></returns>
        public static ULuaRet Find(string str, string pattern, int index = 0, bool plain = false)
        {
            var state = new ULuaState();

            state.ArgVars.Push(new USv());                 //Args size
            state.ArgVars.Push(new USv(str));              //Get reference
            state.ArgVars.Push(new USv(pattern));          //Get pattern
            state.ArgVars.Push(new USv(ULua.SpkPosToLua(index))); //Get start index
            // When plain is true the pattern is matched as literal text, not as a pattern.
            state.ArgVars.Push(new USv(plain));            //Get plain flag

            var ret = ULua.StrFind(state);

            if (state.ErrorTriggered)
            {
                var error = new ULuaRet(state.LastError, true);

                state.Dispose();

                return error;
            }

            var retVal = state.ReturnArgs(ret);

            state.Dispose();

            return retVal;
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern)
        {
            return GSub(str, pattern, -1);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given callback to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="callBack">Callback in C# type, make decisions based on subject and return replacement.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, Func<USv[], USv> callBack)
        {
            return GSub(str, pattern, -1, callBack);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given array to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="vars">Vars to be used to get replacement results.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, UAv vars)
        {
            return GSub(str, pattern, -1, vars);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given declarations to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="decl">Declaration to be replaced with, can be string, USv, UAv,UOv  or C# object type.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, object decl)
        {
            return GSub(str, pattern, -1, decl);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="maxSubstituations">Max times to replace, -1 to use default value, 0 does not substitute.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, int maxSubstituations)
        {
            return GSub(str, pattern, maxSubstituations, (object)null, null);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given callback to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="maxSubstituations">Max times to replace, -1 to use default value, 0 does not substitute.</param>
        /// <param name="callBack">Callback in C# type, make decisions based on subject and return replacement.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, int maxSubstituations, Func<USv[], USv> callBack)
        {
            return GSub(str, pattern, maxSubstituations, callBack, null);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given array to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="maxSubstituations">Max times to replace, -1 to use default value, 0 does not substitute.</param>
        /// <param name="vars">Vars to be used to get replacement results.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, int maxSubstituations, UAv vars)
        {
            return GSub(str, pattern, maxSubstituations, vars, null);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given declarations to get replacement results.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="maxSubstituations">Max times to replace, -1 to use default value, 0 does not substitute.</param>
        /// <param name="decl">Declaration to be replaced with, can be string, USv, UAv,UOv  or C# object type.</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, int maxSubstituations, object decl)
        {
            return GSub(str, pattern, maxSubstituations, decl, null);
        }
        /// <summary>
        /// Substitutes a match for every pattern occurrence in a string using the given declarations to get replacement results with a custom stack.
        /// </summary>
        /// <param name="str">Subject to make the substitution.</param>
        /// <param name="pattern">Pattern to search for the subject.</param>
        /// <param name="maxSubstituations">Max times to replace, -1 to use default value, 0 does not substitute.</param>
        /// <param name="decl">Declaration to be replaced with, can be string, USv, UAv,UOv  or C# object type.</param>
        /// <param name="stack">Stack to be used as context to execute the operation</param>
        /// <returns>substituited value</returns>
        public static ULuaRet GSub(string str, string pattern, int maxSubstituations, object decl, UStack stack)
        {
            var state = new ULuaState();

            // A caller's stack lets the pattern machinery reach script variables. It is also where
            // @gsubcount is stored.
            if (stack != null)
            {
                state.SpkStack = stack;
            }

            state.ArgVars.Push(new USv());         //Args size
            state.ArgVars.Push(new USv(str));      //Get reference
            state.ArgVars.Push(new USv(pattern));  //Get pattern

            // A string or USv replacement is pushed as it is, and a UAv is wrapped. Any other
            // object, such as a callback delegate, is boxed as a UOv. Null is pushed as a Null
            // value.
            if (decl != null)
            {
                if (decl is string)
                {
                    state.ArgVars.Push(new USv(decl as string));
                }
                else if (decl is USv)
                {
                    state.ArgVars.Push(decl as USv);
                }
                else if (decl is UAv)
                {
                    state.ArgVars.Push(new USv(decl as UAv));
                }
                else
                {
                    state.ArgVars.Push(new USv(new UOv(decl)));
                }
            }
            else
            {
                state.ArgVars.Push(new USv(USvType.Null, null)); //Get replacement (null is valid)
            }

            // -1 and any other negative value both mean no limit, which is int.MaxValue. 0 means
            // no substitutions.
            if (maxSubstituations != -1)
            {
                state.ArgVars.Push(maxSubstituations >= 0 ? new USv(maxSubstituations) : new USv(int.MaxValue));
            }
            else
            {
                state.ArgVars.Push(new USv(int.MaxValue));
            }

            if (stack != null)
            {
                // @gsubcount is reset to 0 before the run, so a failed run leaves 0 and not a
                // stale count.
                UVariableTable.SetSvLocalRef("@gsubcount", new USv(0), stack);
            }

            var ret = ULua.StrGSub(state);

            if (state.ErrorTriggered)
            {
                var error = new ULuaRet(state.LastError, true);

                state.Dispose();

                return error;
            }

            // StrGSub must return two values: the new string and the count. Any other count is
            // reported as an error, and on this path the state is not disposed of.
            if (ret != 2)
            {
                return new ULuaRet(state.LastError, true);
            }

            // The count is read from the top slot and the new string from the slot below it.
            var subCount = state.ArgVars.Get(state.Index2Addr(-1).ToString(CultureInfo.InvariantCulture));

            // When nothing was replaced, the original string is returned without reading the
            // second result.
            var subject = subCount <= 0 ? str : state.ArgVars.Get(state.Index2Addr(-2).ToString(CultureInfo.InvariantCulture)).ToString();

            var result = new ULuaRet(subject)
            {
                GSubCount = (int)subCount
            };

            if (stack != null)
            {
                UVariableTable.SetSvLocalRef("@gsubcount", subCount, stack);
            }

            state.Dispose();

            return result;
        }
        /// <summary>
        /// Converts string range to substring context.
        /// </summary>
        /// <param name="str">Subject string.</param>
        /// <param name="start">Start position.</param>
        /// <returns>A substring</returns>
        public static string Mid(string str, int start)
        {
            return Mid(str, start, false, -1, false, "");
        }
        /// <summary>
        /// Converts string range to substring context.
        /// </summary>
        /// <param name="str">Subject string.</param>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        /// <returns>A substring</returns>
        public static string Mid(string str, int start, int end)
        {
            return Mid(str, start, true, end, false, "");
        }
        /// <summary>
        /// Converts string range to substring context using a string as replacement.
        /// </summary>
        /// <param name="str">Subject string.</param>
        /// <param name="start">Start position.</param>
        /// <param name="end">End position.</param>
        /// <param name="replacement">Replacement text.</param>
        /// <returns>A substring</returns>
        public static string Mid(string str, int start, int end, string replacement)
        {
            return Mid(str, start, true, end, true, replacement);
        }
        /// <summary>
        /// Converts string range to substring context checking for bounds.
        /// </summary>
        /// <param name="str">Subject string.</param>
        /// <param name="start">Start position.</param>
        /// <param name="useEnd">True to use end argument, otherwise false.</param>
        /// <param name="end">End position.</param>
        /// <param name="useReplacement">True to use replacement argument, otherwise false.</param>
        /// <param name="replacement">Replacement text.</param>
        /// <returns>A substring</returns>
        public static string Mid(string str, int start, bool useEnd, int end, bool useReplacement, string replacement)
        {
            var l = str.Length;

            // Both ends are converted to absolute 0-based positions, then clamped to the string. A
            // start after the end gives an empty string.
            start = ULua.PosRelatSpk(start, l);
            end   = ULua.PosRelatSpk(end, l);

            if (start < 0)
            {
                start = 0;
            }

            if (end > l)
            {
                end = l;
            }

            if (start > end)
            {
                return Empty;
            }

            // Size counts both ends. Start 2 and end 4 give size 3.
            var size = end - start + 1;

            return SubStr(str, start, useEnd, size, useReplacement, replacement);
        }
        /// <summary>
        /// Converts string range to substring context using a callback as replacement.
        /// </summary>
        /// <param name="str">Subject string.</param>
        /// <param name="start">Start position.</param>
        /// <param name="useEnd">True to use end argument, otherwise false.</param>
        /// <param name="end">End position.</param>
        /// <param name="replacementFunc">Replacement function.</param>
        /// <returns>A substring</returns>
        public static string Mid(string str, int start, bool useEnd, int end, Func<USv[], USv> replacementFunc)
        {
            var l = str.Length;

            // Both ends are converted to absolute 0-based positions, then clamped to the string. A
            // start after the end gives an empty string.
            start = ULua.PosRelatSpk(start, l);
            end   = ULua.PosRelatSpk(end, l);

            if (start < 0)
            {
                start = 0;
            }

            if (end > l)
            {
                end = l;
            }

            if (start > end)
            {
                return Empty;
            }

            var size = end - start + 1;

            return SubStr(str, start, useEnd, size, replacementFunc);
        }
    }
}

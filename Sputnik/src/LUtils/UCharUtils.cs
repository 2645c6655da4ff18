using System;
using System.Linq;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Character tests and array helpers used by the runtime. Most tests defer to the Unicode-aware
    /// char methods, while IsGraph, IsXDigit, IsOctDigit and IsSpace test fixed ASCII ranges only.
    /// </summary>
    public class UCharUtils
    {
        public static char NullChar =>  '\0';

        public static char[] EmptyArray =>  new char[0];

        /// <summary>
        /// Only NULL filled characters
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static char[] NewArray(int size)
        {
            // new char[] is already zero-filled, so the loop just writes '\0' over it again.
            var array = new char[size];
            // fill with nullchars
            for (int i = 0; i < size; i++)
                array[i] = NullChar;
            return array;
        }

        /// <summary>
        /// Predefined value characters
        /// </summary>
        /// <param name="value"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static char[] NewArray(char value, int size)
        {
            var array = new char[size];
            // fill with value
            for (int i = 0; i < size; i++)
                array[i] = value;
            return array;
        }

        public static char[] Copy(char[] data)
        {
            var array = new char[data.Length];
            Array.Copy(data, array, data.Length);
            return array;
        }

        public static char[] Copy(char[] data, int start)
        {
            var array = new char[data.Length - start];
            Array.Copy(data, start, array, 0, data.Length - start);
            return array;
        }

        public static char[] Copy(char[] data, int start, int length)
        {
            var array = new char[length];
            Array.Copy(data, start, array, 0, length);
            return array;
        }

        public static char NetbyteToChar(byte b)
        {
            // The byte is widened directly to a char with the same code, so byte 0xE9 is tested as
            // U+00E9 and no text encoding is applied.
            return NetbyteToChar((char)b);
        }

        public static char NetbyteToChar(char ch)
        {
            // Printable means a Unicode digit, letter, symbol or punctuation mark, any ASCII
            // graphic character, or a plain space. Everything else, including tab, newline and
            // other controls, is shown as '.', so a byte dump stays on one line. For example, 0x41
            // gives 'A' and 0x0A gives '.'.
            if (IsDigit(ch) || IsAlpha(ch) || IsGraph(ch) || IsSymbol(ch) || IsPunctuation(ch) || ch == ' ')
                return ch;

            return '.';
        }

        /// <summary>
        /// Matched a char from char strings
        /// </summary>
        /// <param name="c"></param>
        /// <param name="wsChars"></param>
        /// <returns></returns>
        public static bool IsCharOf(char c, string wsChars)
        {
            return wsChars.Any(i => c == i);
        }

        /// <summary>
        /// Matcher a char from char arrays
        /// </summary>
        /// <param name="c"></param>
        /// <param name="wsChars"></param>
        /// <returns></returns>
        public static bool IsCharOf(char c, char[] wsChars)
        {
            return wsChars.Any(i => c == i);
        }

        /**
        * Whether character is in the wordchars set
        */
        public static bool IsWordChar(char c, string map)
        {
            // A null map means that only letters count as word chars.
            return char.IsLetter(c) || (map != null && map.IndexOf(c) != -1);
        }

        public static bool InArray(char c, char[] chars)
        {
            return chars.Any(ch => c == ch);
        }
        /// <summary>
        /// Converts a character to upper-case.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static char ToUpper(char c) => char.ToUpper(c);

        /// <summary>
        /// Converts a character to lower-case.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static char ToLower(char c) => char.ToLower(c);


        /// <summary>
        /// Tells whether a character is a lowercase alphabetic letter.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsLower(char c) => char.IsLower(c);

        /// <summary>
        /// Tells whether a character is an uppercase alphabetic letter.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsUpper(char c) => char.IsUpper(c);

        /// <summary>
        /// Tells whether a character is a valid hexadecimal digit (0-9, a-f, A-F).
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsXDigit(char c)
        {
            return ('0' <= c && c <= '9') || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F');
        }

        /// <summary>
        /// Tell if ASCII
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsAscii(char c) => (c >= 0x00 && c <= 0x7F);

        /// <summary>
        /// Tell if char is Separator (not defined by C++)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsSeparator(char c) => char.IsSeparator(c);

        public static bool IsPunctuation(char c) => char.IsPunctuation(c);

        /// <summary>
        /// Tells whether a character is a punctuation character.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsPunctuationAlt(char c) => "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~".IndexOf(c) >= 0x00;

        /// <summary>
        /// no alpha chars
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsPunctuationC(char c) => IsGraph(c) && !IsAlphaNumeric(c);

        /// <summary>
        /// Tells whether a character is a whitespace character.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsWhiteSpace(char c) => char.IsWhiteSpace(c);

        /// <summary>
        /// return true if c is a space character
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsSpace(char c) => c == ' ' || (c >= '\t' && c <= '\r');

        /// <summary>
        /// Tell if char is Symbol (not defined by C++)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsSymbol(char c) => char.IsSymbol(c);

        /// <summary>
        /// Whether it blank (a space or a tab, as C's isblank)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsBlank(char c) => c == '\t' || c == ' ';

        /// <summary>
        /// Tells whether a character is an alphabetic letter.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsAlpha(char c) => char.IsLetter(c);

        public static bool IsAlphaNumeric(char c) => char.IsLetterOrDigit(c);

        /// <summary>
        /// Tells whether a character is a decimal digit (0-9).
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsDigit(char c) => char.IsDigit(c);

        /// <summary>
        /// Validates if a char is a number and checks if the number is under the desired radix
        /// </summary>
        /// <param name="c"></param>
        /// <param name="radix"></param>
        /// <returns></returns>
        public static bool IsValidDigit(char c , int radix)
        {
            // The lookup lower-cases first, so 'A' and 'a' both give 10. Only digits 0-9 and
            // letters a-f are known, so radix is effectively capped at 16. For example, 'f' is
            // valid for radix 16 but not for radix 15, and 'g' is never valid.
            var res = "0123456789abcdef".IndexOf(char.ToLower(c));
            return res >= 0 && res < radix;
        }

        /// <summary>
        /// Tells whether a character is an octal digit (0-7)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsOctDigit(char c) => c >= '0' && c <= '7';
        
        /// <summary>
        /// Tells whether a character is a control character.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsControl(char c) => char.IsControl(c);

        /// <summary>
        /// This covers ASCII 0x21..0x7E only, so space is excluded and no non-ASCII char is ever
        /// graphic here.
        /// </summary>
        public static bool IsGraph(char c) => c >= '!' && c <= '~';

        /// <summary>
        /// 'Y' and 'y' are counted as vowels.
        /// </summary>
        public static bool IsVowel(char c) => c is 'A' or 'E' or 'I' or 'O' or 'U' or 'Y' or 'a' or 'e' or 'i' or 'o' or 'u' or 'y';

    }
}

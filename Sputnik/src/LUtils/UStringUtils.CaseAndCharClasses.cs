using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LGenerics;
using Sputnik.LString;
using Sputnik.UParser.LSpk;

namespace Sputnik.LUtils
{
    /// <summary>
    /// Utility methods focused on string manipulation, cryptography, and text processing.
    /// Provides string case conversion, character checking, similarity algorithms, and cryptographic operations.
    /// </summary> 
    public static partial class UStringUtils
    {
        #region Metaphone

        /// <summary>
        /// Calculate the metaphone key of str.
        /// Similar to soundex metaphone creates a key, which places alike-sounding words in the same class.
        /// This is useful for fuzzy spell-checking applications.
        /// </summary>
        /// <param name="str">Input string</param>
        /// <returns> Metaphone value.</returns>
        public static string Metaphone(this string str)
        {
            if (str == null)
            {
                return Empty;
            }

            int length = str.Length;

            System.Text.StringBuilder source = new System.Text.StringBuilder(str.Length + 4 + 3);
            System.Text.StringBuilder key = new System.Text.StringBuilder();

            source.Append('\0', 4);
            source.Append(str.ToUpper());
            source.Append('\0', 3);

            int current = 4;

            char curChar = source[current];

            if ((curChar == 'A' && source[current + 1] == 'E') ||
                (source[current + 1] == 'N' && (curChar == 'G' || curChar == 'K' || curChar == 'P')) ||
                (curChar == 'W' && source[current + 1] == 'R'))
            {
                // PN, KN, GN, WR, AE
                current++;
            }
            if (curChar == 'X')
            {
                source[current] = 'S'; //Xavier
            }
            if (curChar == 'W' && source[current + 1] == 'H')
            {
                source[++current] = 'W';
            }
            if (UCharUtils.IsVowel(source[current]))
            {
                key.Append(source[current++]);
            }

            int limit = length + 4;
            while (current < limit)
            {    /* main loop */
                curChar = source[current];

                if ((curChar == source[current - 1]) && (curChar != 'C'))
                {
                    current++;
                    continue;
                }

                switch (curChar)
                {
                    case 'B':
                        if (source[current - 1] != 'M')
                        {
                            key.Append('B');
                        }
                        break;

                    case 'C':
                        switch (source[current + 1])
                        {
                            case 'H':
                                key.Append('X');
                                current++;
                                break;
                            case 'I':
                            case 'E':
                            case 'Y':
                                if (source[current + 2] == 'A' && source[current + 1] == 'I')
                                {
                                    key.Append('X');
                                }
                                else
                                {
                                    key.Append('S');
                                }
                                break;
                            default:
                                key.Append('K');
                                break;
                        }
                        break;

                    case 'D':
                        if (source[current + 1] == 'G')
                        {
                            if (source[current + 2] == 'E' || source[current + 2] == 'Y' || source[current + 2] == 'I')
                            {
                                key.Append('J');
                                current++;
                            }
                            else
                            {
                                key.Append('T');
                            }
                        }
                        else
                        {
                            key.Append('T');
                        }
                        break;

                    case 'F':
                        key.Append('F');
                        break;

                    case 'G':
                        if (source[current + 1] == 'H')
                        {
                            if (source[current - 4] == 'H' || (source[current - 3] != 'B' && source[current - 3] != 'D' && source[current - 3] != 'H'))
                            {
                                key.Append('F');
                                current++;
                            }
                        }
                        else
                        {
                            if (source[current + 1] == 'N')
                            {
                                if (source[current + 2] >= 'A' && source[current + 2] <= 'Z' &&
                                    (source[current + 2] != 'E' || source[current + 3] != 'D'))
                                {
                                    key.Append('K');
                                }
                            }
                            else
                            {
                                if ((source[current + 1] == 'E' || source[current + 1] == 'I' ||
                                  source[current + 1] == 'Y') && source[current - 1] != 'G')
                                {
                                    key.Append('J');
                                }
                                else
                                {
                                    key.Append('K');
                                }
                            }
                        }
                        break;

                    case 'H':
                        if (UCharUtils.IsVowel(source[current + 1]) &&
                          source[current - 1] != 'C' && source[current - 1] != 'G' && source[current - 1] != 'P' &&
                          source[current - 1] != 'S' && source[current - 1] != 'T')
                        {
                            key.Append('H');
                        }
                        break;

                    case 'J':
                        key.Append('J');
                        break;

                    case 'K':
                        if (source[current - 1] != 'C')
                        {
                            key.Append('K');
                        }
                        break;

                    case 'L':
                        key.Append('L');
                        break;

                    case 'M':
                        key.Append('M');
                        break;

                    case 'N':
                        key.Append('N');
                        break;

                    case 'P':
                        key.Append(source[current + 1] == 'H' ? 'F' : 'P');
                        break;

                    case 'Q':
                        key.Append('K');
                        break;

                    case 'R':
                        key.Append('R');
                        break;

                    case 'S':
                        if (source[current + 1] == 'I' && (source[current + 2] == 'O' || source[current + 2] == 'A'))
                        {
                            key.Append('X');
                        }
                        else
                        {
                            if (source[current + 1] == 'H')
                            {
                                key.Append('X');
                                current++;
                            }
                            else
                            {
                                key.Append('S');
                            }
                        }
                        break;

                    case 'T':
                        if (source[current + 1] == 'I' && (source[current + 2] == 'O' || source[current + 2] == 'A'))
                        {
                            key.Append('X');
                        }
                        else
                        {
                            if (source[current + 1] == 'H')
                            {
                                key.Append('0');
                                current++;
                            }
                            else
                            {
                                key.Append('T');
                            }
                        }
                        break;

                    case 'V':
                        key.Append('F');
                        break;

                    case 'W':
                    case 'Y':
                        if (UCharUtils.IsVowel(source[current + 1]))
                        {
                            key.Append(source[current]);
                        }
                        break;

                    case 'X':
                        key.Append("KS");
                        break;

                    case 'Z':
                        key.Append('S');
                        break;
                }

                current++;
            }

            return key.ToString();
        }
        #endregion Metaphone

        #region Soundex

        /// <summary>
        /// Calculate the soundex key of str.
        /// Uses the soundex algorithm to create a key explaining how the string sounds.
        /// </summary>
        /// <param name="str">Input string</param>
        /// <returns> soundex key</returns>
        public static string Soundex(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            string soundexMap = "01230120022455012623010202";

            int len = str.Length;
            char[] result = new char[4];

            int resultPos = 0;
            char lastChar = '0';   /* code of previous character added */
            for (int i = 0; i < len; i++)
            {
                char c = char.ToUpper(str[i]);

                // ignore characters that are not letters A-Z
                if (c >= 'A' && c <= 'Z')
                {
                    char code = soundexMap[c - 65];

                    if (resultPos == 0)
                    {
                        result[resultPos++] = c;
                        lastChar = code;
                    }
                    else
                    {
                        if (code != '0' && code != lastChar)
                        {
                            result[resultPos] = code;
                            resultPos++;
                            if (resultPos >= 4)
                            {
                                return new string(result);
                            }
                        }
                        lastChar = code;
                    }
                }
            }

            while (resultPos < 4)
            {
                result[resultPos++] = '0';
            }

            return new string(result);
        }
        #endregion Soundex

        #region Chop / Chomp
        /// <summary>
        /// Chops a string by removing the last character and returning it. Modifies the reference parameter.
        /// </summary>
        /// <param name="value">The string to chop (modified by reference).</param>
        /// <returns>The last character of the original string.</returns>
        public static string Chop(ref string value)
        {
            if (value.Length > 0)
            {
                string result = SubStr(value, -1);
                value = SubStr(value, 0, -1);
                return result;
            }
            else
            {
                value = Empty;
                return Empty;
            }
        }

        /// <summary>
        /// Chops a USv value by removing the last character and returning it.
        /// </summary>
        /// <param name="value">The USv to chop.</param>
        /// <returns>A USv containing the last character of the original value.</returns>
        public static USv Chop(USv value)
        {
            USv lastCharValue = new USv();
            Chop(lastCharValue, value);
            return lastCharValue;
        }

        /// <summary>
        /// Chops a USv value by removing the last character and storing it in another USv.
        /// For arrays, processes all values (note: only the last value will be returned in ret).
        /// </summary>
        /// <param name="ret">The destination USv that will receive the chopped character.</param>
        /// <param name="value">The source USv to chop.</param>
        public static void Chop(USv ret, USv value)
        {
            switch (value.Type)
            {
                case USvType.Array:
                    var hash = value.GetArray();

                    foreach (KeyValuePair<string, USv> kvp in hash.GetHash())
                    {
                        Chop(ret, kvp.Value);
                    }
                    break;

                case USvType.Object:
                    break;

                default:
                    string str = value.ToString();
                    if (str.Length > 0)
                    {
                        string result = SubStr(str, -1);
                        ret.SetValueStringRef(result);
                        value.SetValueStringRef(SubStr(str, 0, -1));
                    }
                    else
                    {
                        ret.SetValueStringRef(Empty);
                        value.SetValueStringRef(Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// Chomps (removes) trailing characters from a USv value that match the specified delimiters.
        /// Recursively processes arrays and modifies the USv in place.
        /// </summary>
        /// <param name="sv">The USv to chomp (modified in place).</param>
        /// <param name="delim">Array of characters to remove from the end of strings.</param>
        /// <returns>Total number of characters removed.</returns>
        public static long Chomp(USv sv, char[] delim)
        {
            long countSum = 0L;

            switch (sv.Type)
            {
                case USvType.Array:
                    countSum += sv.GetArray().GetHash().Sum(kvp => Chomp(kvp.Value, delim));
                    break;

                case USvType.Object:
                    break;

                default:
                    string str = sv.ToString();
                    string strNoDelim = TrimEnd(str, delim);
                    sv.SetValueStringRef(strNoDelim);
                    countSum += str.Length - strNoDelim.Length;
                    break;
            }

            return countSum;
        }
        #endregion Chop / Chomp

        #region Text Similarity

        /// <summary>
        /// Calculates the similarity between two strings using the Ratcliff-Obershelp algorithm.
        /// This is the recommended replacement for Oliver's percentage algorithm.
        /// </summary>
        /// <param name="first">The first string to compare.</param>
        /// <param name="second">The second string to compare.</param>
        /// <returns>The number of matching characters found in both strings.</returns>
        public static int SimilarText(string first, string second)
        {
            if (first == null || second == null)
            {
                return 0;
            }

            return SimilarTextInternal(
                first.ToArrayManager(),
                second.ToArrayManager());
        }

        /// <summary>
        /// Calculates the similarity between two strings and returns both the count and percentage.
        /// Uses the Ratcliff-Obershelp algorithm for accurate string comparison.
        /// </summary>
        /// <param name="first">The first string to compare.</param>
        /// <param name="second">The second string to compare.</param>
        /// <param name="percent">Output parameter containing the similarity percentage (0-100).</param>
        /// <returns>The number of matching characters found in both strings.</returns>
        public static int SimilarText(string first, string second, out double percent)
        {
            if (first == null || second == null)
            {
                percent = 0;
                return 0;
            }

            int sim = SimilarTextInternal(
                first.ToArrayManager(),
                second.ToArrayManager());

            percent = 200.0 * sim / (first.Length + second.Length);

            return sim;
        }

        private static int SimilarTextInternal(UArrayManager<char> first, UArrayManager<char> second)
        {
            int pos1 = 0, pos2 = 0, max = 0;
            int firstLength = first.Length;
            int secondLength = second.Length;

            for (int p = 0; p < firstLength; p++)
            {
                for (int q = 0; q < secondLength; q++)
                {
                    int l;
                    for (l = 0; (p + l < firstLength) && (q + l < secondLength) && (first[p + l] == second[q + l]); l++)
                    {
                    }

                    if (l > max)
                    {
                        max = l;
                        pos1 = p;
                        pos2 = q;
                    }
                }
            }

            int sum = max;

            if (sum > 0)
            {
                if (pos1 > 0 && pos2 > 0)
                {
                    sum += SimilarTextInternal(first.Take(0, pos1).ToArrayManager(), second.Take(0, pos2).ToArrayManager());
                }
                if (pos1 + max < firstLength && pos2 + max < secondLength)
                {
                    sum += SimilarTextInternal(first.Take(pos1 + max).ToArrayManager(), second.Take(pos2 + max).ToArrayManager());
                }
            }

            return sum;
        }

        #endregion Text Similarity

        #region Rabin-Karp Pattern Matching

        /// <summary>
        /// Implements the Rabin-Karp string matching algorithm to find the first occurrence of a pattern in text.
        /// Uses a rolling hash function for efficient pattern matching.
        /// </summary>
        /// <param name="txt">The text to search in.</param>
        /// <param name="pattern">The pattern to search for.</param>
        /// <returns>A tuple containing the starting and ending indices of the first match, or (-1, -1) if no match is found.</returns>
        public static (int, int) RabinKarpFind(this string txt, string pattern)
        {
            int m = pattern.Length;
            int n = txt.Length;
            int i, j;
            int patternHash = 0;    // hash value for pattern 
            int txtHash = 0;    // hash value for txt 
            int h = 1;

            if (m > n)
            {
                return (-1, -1);
            }

            for (i = 0; i < m - 1; i++)
            {
                h = (h * 10) % 8;
            }

            // Calculate the hash value of pattern and first 
            // window of text 
            for (i = 0; i < m; i++)
            {
                patternHash = (10 * patternHash + pattern[i]) % 8;
                txtHash = (10 * txtHash + txt[i]) % 8;
            }

            // Slide the pattern over text one by one 
            for (i = 0; i <= n - m; i++)
            {

                // Check the hash values of current window of text 
                // and pattern. If the hash values match then only 
                // check for characters one by one 
                if (patternHash == txtHash)
                {
                    // Check for characters one by one 
                    for (j = 0; j < m; j++)
                    {
                        if (txt[i + j] != pattern[j])
                        {
                            break;
                        }
                    }

                    // if patt[0...M-1] = txt[i, i+1, ...i+M-1] 
                    if (j == m)
                        return (i, i + pattern.Length);
                }

                // Calculate hash value for next window of text: Remove 
                // leading digit, add trailing digit 
                if (i < n - m)
                {
                    txtHash = ((10 * (txtHash - txt[i] * h)) + txt[i + m]) % 8;

                    // We might get negative value of t, converting it to positive 
                    if (txtHash < 0)
                    {
                        txtHash = (txtHash + 8);
                    }
                }
            }

            return (-1, -1);
        }

        /// <summary>
        /// Implements the Rabin-Karp string matching algorithm to find all occurrences of a pattern in text.
        /// Returns all match positions as an array of tuples.
        /// </summary>
        /// <param name="txt">The text to search in.</param>
        /// <param name="pattern">The pattern to search for.</param>
        /// <returns>An array of tuples containing the starting and ending indices of each match.</returns>
        public static (int, int)[] RabinKarpFindAll(this string txt, string pattern)
        {
            List<(int, int)> ret = new List<(int, int)>();

            int m = pattern.Length;
            int n = txt.Length;
            int i, j;
            int patternHash = 0;
            int txtHash = 0;
            int h = 1;

            if (m > n)
            {
                return ret.ToArray();
            }

            for (i = 0; i < m - 1; i++)
            {
                h = (h * 10) % 8;
            }

            for (i = 0; i < m; i++)
            {
                patternHash = (10 * patternHash + pattern[i]) % 8;
                txtHash = (10 * txtHash + txt[i]) % 8;
            }

            for (i = 0; i <= n - m; i++)
            {

                if (patternHash == txtHash)
                {
                    for (j = 0; j < m; j++)
                    {
                        if (txt[i + j] != pattern[j])
                        {
                            break;
                        }
                    }

                    if (j == m)
                    {
                        ret.Add((i, i + pattern.Length));
                    }
                }
                if (i < n - m)
                {
                    txtHash = ((10 * (txtHash - txt[i] * h)) + txt[i + m]) % 8;

                    if (txtHash < 0)
                    {
                        txtHash = (txtHash + 8);
                    }
                }
            }

            (int, int)[] retResult = ret.ToArray();
            ret.Clear();

            return retResult;
        }
        #endregion Rabin-Karp Pattern Matching

        #region String Analysis Methods

        /// <summary>
        /// Returns the first character of a string.
        /// </summary>
        /// <param name="str">The string to get the first character from.</param>
        /// <returns>The first character as an integer, or -1 if the string is empty or null.</returns>
        public static int FirstCharacter(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -1;
            }

            if (str.Length > 0)
            {
                return str[0];
            }

            return -1;
        }

        /// <summary>
        /// Returns the last character of a string.
        /// </summary>
        /// <param name="str">The string to get the last character from.</param>
        /// <returns>The last character as an integer, or -1 if the string is empty or null.</returns>
        public static int LastCharacter(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -1;
            }

            if (str.Length > 0)
            {
                return str[str.Length - 1];
            }

            return -1;
        }

        /// <summary>
        /// Counts the total number of occurrences of a specific character in a string.
        /// </summary>
        /// <param name="str">The string to search in.</param>
        /// <param name="c">The character to count.</param>
        /// <returns>The number of occurrences of the character.</returns>
        public static int CountChars(string str, char c)
        {
            return str?.Count(t => t == c) ?? 0;
        }

        /// <summary>
        /// Counts the total number of occurrences of any character from a specified character array in a string.
        /// </summary>
        /// <param name="str">The string to search in.</param>
        /// <param name="c">The character array containing characters to count.</param>
        /// <returns>The total number of occurrences of any character from the array.</returns>
        public static int CountChars(string str, char[] c)
        {
            return str?.Count(t => c.Contains(t)) ?? 0;
        }

        /// <summary>
        /// Counts the total number of occurrences of any character from a specified string in another string.
        /// </summary>
        /// <param name="str">The string to search in.</param>
        /// <param name="c">The string containing characters to count.</param>
        /// <returns>The total number of occurrences of any character from the second string.</returns>
        public static int CountChars(this string str, string c)
        {
            return str?.Count(t => c.Contains(t)) ?? 0;
        }

        /// <summary>
        /// Counts the number of words in a string using default word delimiters.
        /// Words are defined as sequences of word characters, apostrophes and dashes.
        /// </summary>
        /// <param name="str">The string to analyze.</param>
        /// <returns>The number of words found in the string.</returns>
        public static int CountWords(string str)
        {
            return CountWords(str, UWordCountResult.WordCount, null, null);
        }

        /// <summary>
        /// Counts words in a string and returns the result in the specified format.
        /// </summary>
        /// <param name="str">The string to analyze.</param>
        /// <param name="format">The format of the return value (word count, words array, or positions mapping).</param>
        /// <returns>Word count as int, or array of words as UAv.</returns>
        public static object CountWords(string str, UWordCountResult format)
        {
            return CountWords(str, format, null);
        }

        /// <summary>
        /// Counts words in a string with optional additional word characters, returning results in the specified format.
        /// </summary>
        /// <param name="str">The string to analyze.</param>
        /// <param name="format">The format of the return value.</param>
        /// <param name="addWordChars">Optional additional characters to be considered as part of words.</param>
        /// <returns>Word count as int, or array of words as UAv.</returns>
        public static object CountWords(string str, UWordCountResult format, string addWordChars)
        {
            UAv words = format != UWordCountResult.WordCount ? new UAv() : null;
            int result = CountWords(str, format, addWordChars, words);
            if (result == -1)
                return null;

            if (format == UWordCountResult.WordCount)
            {
                return result;
            }

            return words;
        }

        /// <summary>
        /// Core implementation for counting words with full control over output format and parameters.
        /// </summary>
        /// <param name="str">The string to analyze.</param>
        /// <param name="format">The output format specification.</param>
        /// <param name="addWordChars">Additional characters to be considered part of words.</param>
        /// <param name="words">Receives the words or position mapping (when applicable).</param>
        /// <returns>The total number of words found in the string.</returns>
        public static int CountWords(string str, UWordCountResult format, string addWordChars, UAv words)
        {
            if (str == null)
            {
                return 0;
            }
            if (format != UWordCountResult.WordCount && words == null)
            {
                return 0;
            }

            int len = str.Length - 1;

            // Ignore a trailing "-" but only if it is not added as an additional word character

            if (len > 0 && str[len] == '-' && !UCharUtils.IsWordChar(str[len], addWordChars))
            {
                len--;
            }

            int charPos = 0;

            if (len >= 0)
            {
                if (str[0] == '-' || str[0] == '\'')
                {
                    if (!UCharUtils.IsWordChar(str[0], addWordChars))
                    {
                        charPos++;
                    }
                }
            }

            int wordCount = 0;
            while (charPos <= len)
            {
                if (UCharUtils.IsWordChar(str[charPos], addWordChars) || str[charPos] == '\'' || str[charPos] == '-')
                {
                    int wordBeg = charPos++;
                    /* Find end of the current world. */
                    while (charPos <= len && (UCharUtils.IsWordChar(str[charPos], addWordChars) || str[charPos] == '\'' || str[charPos] == '-'))
                    {
                        charPos++;
                    }

                    switch (format)
                    {
                        case UWordCountResult.WordsArray:
                            words.Set(wordCount.ToString(CultureInfo.InvariantCulture), new USv(str.Substring(wordBeg, charPos - wordBeg)));
                            break;

                        case UWordCountResult.PositionsToWordsMapping:
                            words.Set(wordBeg.ToString(CultureInfo.InvariantCulture), new USv(str.Substring(wordBeg, charPos - wordBeg)));
                            break;

                        default:
                            return -1;
                        case UWordCountResult.WordCount:
                            break;
                    }

                    /* Add new word. Had to adjust for "end-" and "-end" cases */
                    wordCount++;
                }
                else
                {
                    charPos++;
                }
            }

            return wordCount;
        }
        #endregion String Analysis Methods

        #region Case Conversion / First Word

        /// <summary>
        /// Returns a string with whitespace-delimited words having the first letter of each word converted to lower case.
        /// </summary>
        /// <param name="str">The input string with words to be converted.</param>
        /// <returns>The modified string.</returns>
        public static string LowercaseWords(string str)
        {
            if (str == null)
            {
                return Empty;
            }

            using UStringBuilder ret = new UStringBuilder(str);
            int len = str.Length;
            bool toUpper = true;

            for (int i = 0; i < len; i++)
            {
                if (char.IsWhiteSpace(ret[i]))
                {
                    toUpper = true;
                }
                else
                {
                    if (toUpper)
                    {
                        ret[i] = char.ToLower(ret[i]);
                        toUpper = false;
                    }
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// Returns a string with whitespace-delimited words having the first letter of each word capitalized.
        /// </summary>
        /// <param name="str">The input string with words to be capitalized.</param>
        /// <returns>The modified string with words capitalized.</returns>
        public static string UppercaseWords(string str)
        {
            if (str == null)
            {
                return Empty;
            }

            using UStringBuilder ret = new UStringBuilder(str);
            int len = str.Length;
            bool toUpper = true;

            for (int i = 0; i < len; i++)
            {
                if (char.IsWhiteSpace(ret[i]))
                {
                    toUpper = true;
                }
                else if (toUpper)
                {
                    ret[i] = char.ToUpper(ret[i]);
                    toUpper = false;
                }
            }

            return ret.ToString();
        }

        /// <summary>
        /// Makes the last character of a string lowercase.
        /// </summary>
        /// <param name="s">The input string.</param>
        /// <returns>The string with its last character converted to lowercase.</returns>
        public static string LowercaseLast(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return Empty;
            }

            return s.Substring(0, s.Length - 1) + UCharUtils.ToLower(s[s.Length - 1]).ToString();
        }

        /// <summary>
        /// Makes the last character of a string uppercase.
        /// </summary>
        /// <param name="s">The input string.</param>
        /// <returns>The string with its last character converted to uppercase.</returns>
        public static string UppercaseLast(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return Empty;
            }

            return s.Substring(0, s.Length - 1) + UCharUtils.ToUpper(s[s.Length - 1]).ToString();
        }

        /// <summary>
        /// Makes the first character of a string lowercase.
        /// </summary>
        /// <param name="s">The input string.</param>
        /// <returns>The string with its first character converted to lowercase.</returns>
        public static string LowercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return Empty;
            }

            return UCharUtils.ToLower(s[0]).ToString() + s.Substring(1);
        }

        /// <summary>
        /// Makes the first character of a string uppercase.
        /// </summary>
        /// <param name="s">The input string.</param>
        /// <returns>The string with its first character converted to uppercase.</returns>
        public static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return Empty;
            }

            return UCharUtils.ToUpper(s[0]).ToString() + s.Substring(1);
        }
        #endregion

        /// <summary>
        /// Converts a string to uppercase.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The uppercase version of the string.</returns>
        public static string ToUpper(string value)
        {
            return value.ToUpper();
        }

        /// <summary>
        /// Converts a string to lowercase.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The lowercase version of the string.</returns>
        public static string ToLower(string value)
        {
            return value.ToLower();
        }

        #region Character Type Checking Methods

        /// <summary>
        /// Checks if the string consists only of hexadecimal digits (0-9, a-f, A-F).
        /// </summary>
        /// <param name="c">The string to check.</param>
        /// <returns>True if the string consists only of hexadecimal digits; otherwise, false.</returns>
        public static bool IsXDigit(this string c)
        {
            return c.Length > 0 && c.All(UCharUtils.IsXDigit);
        }

        /// <summary>
        /// Checks if the string is non-empty and contains no lowercase letters.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if no character is a lowercase letter; otherwise, false.</returns>
        public static bool IsUpper(this string value)
        {
            if (value.Length > 0)
            {
                return value.All(t => !UCharUtils.IsLower(t));
            }
            return false;
        }

        /// <summary>
        /// Checks if the string is non-empty and contains no uppercase letters.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if no character is an uppercase letter; otherwise, false.</returns>
        public static bool IsLower(this string value)
        {
            if (value.Length > 0)
            {
                return value.All(t => !UCharUtils.IsUpper(t));
            }
            return false;
        }

        /// <summary>
        /// Checks if all characters in the string are ASCII characters (0-127).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are ASCII; otherwise, false.</returns>
        public static bool IsAscii(this string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsAscii);
        }

        /// <summary>
        /// Checks if the string consists only of printable symbols.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are printable symbols; otherwise, false.</returns>
        public static bool IsSymbol(this string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsSymbol);
        }

        /// <summary>
        /// Checks if the string consists only of space and tab characters.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are space or tab; otherwise, false.</returns>
        public static bool IsBlank(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsBlank);
        }

        /// <summary>
        /// Checks if the string consists only of whitespace characters (space, tab, newline, carriage return, form feed, vertical tab).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are whitespace; otherwise, false.</returns>
        public static bool IsWhiteSpace(this string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsWhiteSpace);
        }

        /// <summary>
        /// Checks if the string consists only of space, form feed, newline, carriage return, tab, or vertical tab characters.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are space or control whitespace; otherwise, false.</returns>
        public static bool IsSpace(this string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsSpace);
        }

        /// <summary>
        /// Checks if all characters in the string are punctuation characters (ASCII ranges 33-47, 58-64, 91-96, 123-126).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are punctuation; otherwise, false.</returns>
        public static bool IsPunctuation(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsPunctuation);
        }

        /// <summary>
        /// Checks if all characters in the string are punctuation characters using an alternative method.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are punctuation; otherwise, false.</returns>
        public static bool IsPunctuationAlt(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsPunctuationAlt);
        }

        /// <summary>
        /// Checks if all characters in the string are printable characters, including space (0x20 - 0x7E).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are printable; otherwise, false.</returns>
        public static bool IsPunctuationC(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsPunctuationC);
        }

        /// <summary>
        /// Checks if all characters in the string are white space or horizontal tab (0x20 or 0x09 ASCII).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are separators; otherwise, false.</returns>
        public static bool IsSeparator(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsSeparator);
        }

        /// <summary>
        /// Checks if the string consists only of alphabetic characters (a-z, A-Z).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are alphabetic; otherwise, false.</returns>
        public static bool IsAlpha(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsAlpha);
        }

        /// <summary>
        /// Checks if the string consists only of alphabetic and numeric characters (a-z, A-Z, 0-9).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are alphanumeric; otherwise, false.</returns>
        public static bool IsAlphaNumeric(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsAlphaNumeric);
        }

        /// <summary>
        /// Checks if the string consists only of numeric digits (0-9).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are digits; otherwise, false.</returns>
        public static bool IsDigit(this string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsDigit);
        }

        /// <summary>
        /// Checks if all characters in the string are decimal digits whose values range from 0 to 7.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are octal digits; otherwise, false.</returns>
        public static bool IsOctDigit(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsOctDigit);
        }

        /// <summary>
        /// Checks if all characters in the string are control characters (ASCII value 0-32, 127).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are control characters; otherwise, false.</returns>
        public static bool IsControl(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsControl);
        }

        /// <summary>
        /// Checks if all characters in the string are printable characters excluding space (33-126 ASCII).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are graphic characters; otherwise, false.</returns>
        public static bool IsGraph(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsGraph);
        }

        /// <summary>
        /// Checks if all characters in the string are vowels (a, e, i, o, u) case-insensitive.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if all characters are vowels; otherwise, false.</returns>
        public static bool IsVowel(string value)
        {
            return value.Length > 0 && value.All(UCharUtils.IsVowel);
        }

        /// <summary>
        /// Checks whether a string is a valid integer or floating-point number.
        /// </summary>
        /// <param name="expression">The string expression to check.</param>
        /// <returns>True if the string can be parsed as a number; otherwise, false.</returns>
        public static bool IsNumeric(string expression)
        {
            if (expression.Length <= 0)
            {
                return false;
            }

            return long.TryParse(expression, out _) || double.TryParse(expression, out _);
        }

        /// <summary>
        /// Checks if a string is a valid double-precision floating-point number and returns the parsed value.
        /// </summary>
        /// <param name="dval">Output parameter containing the parsed double value.</param>
        /// <param name="expression">The string expression to check.</param>
        /// <returns>True if the string can be parsed as a number; otherwise, false.</returns>
        public static bool IsNumeric(out double dval, string expression)
        {
            if (expression.Length > 0)
            {
                if (double.TryParse(expression, out dval))
                {
                    return true;
                }

                if (long.TryParse(expression, out long lval))
                {
                    dval = lval;
                    return true;
                }

                dval = 0;
                return false;
            }
            dval = 0;
            return false;
        }

        /// <summary>
        /// Checks if all characters in the string are present in the specified character set.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <param name="wsChars">The character set to check against.</param>
        /// <returns>True if all characters are in the character set; otherwise, false.</returns>
        public static bool IsCharOf(string value, string wsChars)
        {
            return value.Length > 0 && value.All(wsChars.Contains);
        }

        /// <summary>
        /// Checks if all characters are alphanumeric or part of a word (alphanumeric, apostrophe, hyphen, dot, 8th bit, or additional characters).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <param name="wsChars">Additional characters to be considered as part of a word.</param>
        /// <returns>True if all characters are word characters; otherwise, false.</returns>
        public static bool IsWordChar(string value, string wsChars)
        {
            return value.Length > 0 && value.All(t => UCharUtils.IsWordChar(t, wsChars));
        }

        /// <summary>
        /// Checks if all characters in the string are valid digits in the specified numerical radix.
        /// Supports digits 0-9 and letters a-z (both uppercase and lowercase).
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <param name="radix">The numerical radix (base) to validate against.</param>
        /// <returns>True if all characters are valid digits in the specified radix; otherwise, false.</returns>
        public static bool IsValidDigit(string value, int radix)
        {
            return value.Length > 0 && value.All(t => UCharUtils.IsValidDigit(t, radix));
        }

        /// <summary>
        /// Determines whether a string is capable of being numeric (integer or float) through comprehensive parsing.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if the string can be parsed as integer or floating-point; otherwise, false.</returns>
        public static bool IsNumericCapable(string value)
        {
            if (value == null || value.Length <= 0)
            {
                return false;
            }

            if (IsDigit(value))
            {
                return true;
            }

            if (double.TryParse(value, out _))
            {
                return true;
            }

            return long.TryParse(value, out _);
        }

        /// <summary>
        /// Determines whether a string can be parsed as a 64-bit integer.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if the string can be parsed as a 64-bit integer; otherwise, false.</returns>
        public static bool IsIntegerCapable(string value)
        {
            if (value?.Length <= 0)
            {
                return false;
            }

            return long.TryParse(value, out _);
        }

        /// <summary>
        /// Determines whether a string can be parsed as a floating-point number.
        /// </summary>
        /// <param name="value">The string to check.</param>
        /// <returns>True if the string can be parsed as a double-precision floating-point number; otherwise, false.</returns>
        public static bool IsFloatCapable(string value)
        {
            if (value?.Length <= 0)
            {
                return false;
            }

            return double.TryParse(value, out _);
        }
        #endregion Character Type Checking Methods

        #region String Processing Methods

        /// <summary>
        /// Increments a string by one in an intuitive way.
        /// Intuitively means that a string containing "3" will turn into "4";
        /// "4" into "5"; "APV1" into "APV2"; "spyc0" into "spyc1"; "fred" into "free"; and
        /// "Eighty9yrs" into "Ninety0yrs". It's basically an ASCII number increase with rollover.
        /// </summary>
        /// <param name="str">THe string to increment.</param>
        /// <returns>The incremented string.</returns>
        public static string Increment(string str)
        {
            if (str == null)
            {
                return Copy("0");
            }
            int len = str.Length;
            using UStringBuilder sb = new UStringBuilder(str, 0, len, len + 1);
            char ch = '9';

            int i;
            for (i = len - 1; i >= 0; i--)
            {
                ch = str[i];
                switch (ch)
                {
                    case >= '0' and <= '8':
                    case >= 'a' and <= 'y':
                    case >= 'A' and <= 'Y':
                        sb[i] = (char)(ch + 1);
                        break;

                    case '9':
                        sb[i] = '0';
                        continue;

                    case 'z':
                        sb[i] = 'a';
                        continue;

                    case 'Z':
                        sb[i] = 'A';
                        continue;
                }
                break;
            }


            switch (ch)
            {
                case '9':
                    sb.Insert(0, '1');
                    break;

                case 'z':
                    sb.Insert(0, 'a');
                    break;

                case 'Z':
                    sb.Insert(0, 'A');
                    break;
            }

            return sb.ToString();
        }
        #endregion String Processing Methods

        #region Hexadecimal String Manipulation

        /// <summary>
        /// Reverses the bytes of a hexadecimal string without spaces between them.
        /// </summary>
        /// <param name="hex">The hexadecimal string to reverse.</param>
        /// <returns>The reversed hexadecimal string without spaces.</returns>
        public static string RevHex(string hex)
        {
            return RevHex(hex, 0);
        }

        /// <summary>
        /// Reverses the bytes of a hexadecimal string with a specified number of spaces between the reversed bytes.
        /// </summary>
        /// <param name="hex">The hexadecimal string to reverse.</param>
        /// <param name="spacesBetween">The number of spaces to add between the bytes of the reversed string.</param>
        /// <returns>The reversed hexadecimal string with spaces between bytes.</returns>
        public static string RevHex(string hex, int spacesBetween)
        {
            if (IndexOf(hex, " ") >= 0)
            {
                hex = StripWhitespace(hex, UStripWsFlags.WsBoth);
            }

            int length = hex.Length;
            if (length % 2 != 0)
            {
                return Empty;
            }

            string ret = Copy(hex);
            using (UCharPtr retBuffer = new UCharPtr(ret))
            {
                for (int i = 0, j = length - 1; i < j; i++, j--)
                {
                    char ch = retBuffer[i];
                    retBuffer[i] = retBuffer[j];
                    retBuffer[j] = ch;
                }

                for (int i = 0; i < length; i += 2)
                {
                    char ch = retBuffer[i];
                    retBuffer[i] = retBuffer[i + 1];
                    retBuffer[i + 1] = ch;
                }
            }

            if (spacesBetween <= 0)
            {
                return ret;
            }

            string spaces = new(' ', spacesBetween);

            using UStringBuilder preRes = new UStringBuilder();
            for (int i = 0; i < ret.Length; i += 2)
            {
                preRes.Append(ret[i]);
                preRes.Append(ret[i + 1]);
                preRes.Append(spaces);
            }

            return preRes.ToString();
        }
        #endregion Hexadecimal String Manipulation

        #region Encryption and Decryption Methods

        /// <summary>
        /// Encrypts a message with a password using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to encrypt.</param>
        /// <param name="password">The password.</param>
        /// <returns>Base64-encoded encrypted message; empty on failure.</returns>
        public static string Encrypt(string message, string password)
        {
            return Encrypt(message, password, StrEncSalt, 1000);
        }

        /// <summary>
        /// Encrypts a message with a password and a salt using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to encrypt.</param>
        /// <param name="password">The password.</param>
        /// <param name="salt">A salt to use when deriving the key and IV; must be the same as the salt used during decryption.</param>
        /// <returns>Base64-encoded encrypted message; empty on failure.</returns>
        public static string Encrypt(string message, string password, byte[] salt)
        {
            return Encrypt(message, password, salt, 1000);
        }

        /// <summary>
        /// Encrypts a message with a password, salt, and iteration count using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to encrypt.</param>
        /// <param name="password">The password.</param>
        /// <param name="salt">A salt to use when deriving the key and IV; must be the same as the salt used during decryption.</param>
        /// <param name="iterations">The number of iterations PBKDF2 will use repeatedly.</param>
        /// <returns>Base64-encoded encrypted message; empty on failure.</returns>
        public static string Encrypt(string message, string password, byte[] salt, int iterations)
        {
            try
            {
                using Rfc2898DeriveBytes rmap = new Rfc2898DeriveBytes(
                    password: password,
                    salt: salt,
                    iterations: iterations);

                byte[] input = USpk.SpkEncoding.GetBytes(message);
                byte[] key = rmap.GetBytes(32);
                byte[] iv = rmap.GetBytes(16);

                byte[] result = UCrypto.AesEncrypt(input, key, iv);
                return UBinaryUtils.Base64Encode(result);
            }
            catch
            {
                return Empty;
            }
        }

        /// <summary>
        /// Decrypts a message with a password using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to decrypt.</param>
        /// <param name="password">The password.</param>
        /// <returns>Decrypted message as string; empty on failure.</returns>
        public static string Decrypt(string message, string password)
        {
            return Decrypt(message, password, StrEncSalt, 1000);
        }

        /// <summary>
        /// Decrypts a message with a password and a salt using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to decrypt.</param>
        /// <param name="password">The password.</param>
        /// <param name="salt">A salt to use when deriving the key and IV, same as that used during encryption.</param>
        /// <returns>Decrypted message as string; empty on failure.</returns>
        public static string Decrypt(string message, string password, byte[] salt)
        {
            return Decrypt(message, password, salt, 1000);
        }

        /// <summary>
        /// Decrypts a message with a password, salt, and iteration count using PBKDF2-derived AES key and IV.
        /// </summary>
        /// <param name="message">The message to decrypt.</param>
        /// <param name="password">The password.</param>
        /// <param name="salt">A salt to use when deriving the key and IV, same as that used during encryption.</param>
        /// <param name="iterations">The number of iterations PBKDF2 will use repeatedly, same as that used during encryption.</param>
        /// <returns>Decrypted message as string; empty on failure.</returns>
        public static string Decrypt(string message, string password, byte[] salt, int iterations)
        {
            try
            {

                using Rfc2898DeriveBytes rmap = new Rfc2898DeriveBytes(
                    password: password,
                    salt: salt,
                    iterations: iterations);

                byte[] input = UBinaryUtils.Base64Decode(message);
                byte[] key = rmap.GetBytes(32);
                byte[] iv = rmap.GetBytes(16);

                byte[] result = UCrypto.AesDecrypt(input, key, iv);
                return USpk.SpkEncoding.GetString(result);
            }
            catch
            {
                return Empty;
            }
        }
        #endregion Encryption / Decryption Methods

        #region Compression / Decompression Methods
        /// <summary>
        /// Compress a string.
        /// </summary>
        /// <param name="str">String to be compressed.</param>
        /// <returns>Compressed string.</returns>
        public static string Compress(string str)
        {
            byte[] bin = UBinaryUtils.StringToBin(str);
            byte[] res = UBinaryUtils.Compress(bin);
            return UBinaryUtils.BinToRawString(res);
        }

        /// <summary>
        /// Decompress a string.
        /// </summary>
        /// <param name="str">String to be decompressed.</param>
        /// <returns>Decompressed string, or an empty one when str was not made by Compress.</returns>
        public static string Decompress(string str)
        {
            byte[] bin = UBinaryUtils.RawStringToBin(str);
            try
            {
                return UBinaryUtils.BinToString(UBinaryUtils.Decompress(bin));
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is System.IO.InvalidDataException)
            {
                return Empty;
            }
        }

        /// <summary>
        /// Compress a string using LZ4 compression.
        /// </summary>
        /// <param name="str">String to be compressed.</param>
        /// <returns>Compressed string.</returns>
        public static string CompressLz4(string str)
        {
            byte[] bin = UBinaryUtils.StringToBin(str);
            byte[] res = UBinaryUtils.CompressLz4(bin);
            return UBinaryUtils.BinToRawString(res);
        }

        /// <summary>
        /// Decompress a string that was compressed using LZ4 compression.
        /// </summary>
        /// <param name="str">String to be decompressed.</param>
        /// <returns>Decompressed string, or an empty one when str was not made by CompressLz4.</returns>
        public static string DecompressLz4(string str)
        {
            byte[] bin = UBinaryUtils.RawStringToBin(str);
            try
            {
                return UBinaryUtils.BinToString(UBinaryUtils.DecompressLz4(bin));
            }
            catch (Exception)
            {
                return Empty;
            }
        }
        #endregion Compression / Decompression Methods

        #region Quoted Printable Methods
        /// <summary>
        /// Encode a string to Quoted-Printable format according to RFC 2045, section 6.7.
        /// Adds soft line breaks when a line exceeds the maximum length.
        /// </summary>
        /// <param name="str">The input string to be encoded.</param>
        /// <returns>The encoded string.</returns>
        public static string QuotedPrintableEncode(string str)
        {
            if (str == null)
            {
                return Empty;
            }

            using var ret = new UStringBuilder(3 * str.Length + 3 * ((3 * str.Length / QprintMaxl) + 1));

            System.Text.Encoding encoding = USpk.SpkEncoding;

            byte[] buffer = new byte[encoding.GetMaxByteCount(2)];

            int i = 0;
            int strLen = 0;
            while (i < str.Length)
            {
                char c = str[i];
                if (c == '\r' && (i + 1 < str.Length && str[i + 1] == '\n'))
                {
                    ret.Append("\r\n");
                    strLen = 0;
                    i += 2;
                }
                else
                {
                    if (char.IsControl(c) || c >= 0x7F || c == '=' || (c == ' ' && (i + 1 < str.Length && str[i + 1] == '\r')))
                    {
                        strLen += 3;
                        if (strLen > QprintMaxl)
                        {
                            ret.Append("=\r\n");
                            strLen = 3;
                        }

                        int charCount = char.IsHighSurrogate(c) && i + 1 < str.Length && char.IsLowSurrogate(str[i + 1]) ? 2 : 1;
                        int bytes = encoding.GetBytes(str, i, charCount, buffer, 0);
                        i += charCount - 1;
                        for (int j = 0; j < bytes; j++)
                        {
                            ret.Append('=');
                            ret.Append("0123456789ABCDEF"[(buffer[j] >> 4)]);
                            ret.Append("0123456789ABCDEF"[(buffer[j] & 0x0F)]);
                        }
                    }
                    else
                    {
                        strLen++;
                        if (strLen > QprintMaxl)
                        {
                            ret.Append("=\r\n");
                            strLen = 1;
                        }
                        ret.Append(c);
                    }
                    i++;
                }
            }

            return ret.ToString();
        }
        #endregion Quoted Printable Methods
    }
}

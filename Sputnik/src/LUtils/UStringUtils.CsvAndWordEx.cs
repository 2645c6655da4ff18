using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;

namespace Sputnik.LUtils
{
    /// <summary>
    /// CSV text (through the LumenWorks CSV reader) and word extraction with delimiter sets.
    /// Records, fields and words are counted from 0; a negative index counts from the end.
    /// </summary>
    public static partial class UStringUtils
    {
        #region CSV

        /// <summary>
        /// Reads every record of a CSV text. Each record is a list of its field strings, and the
        /// records are returned as a list of those lists.
        /// </summary>
        /// <param name="csv">CSV text.</param>
        /// <param name="delimiter">Field separator.</param>
        /// <param name="quote">Quote character.</param>
        /// <param name="escape">Escape character inside quotes.</param>
        /// <param name="comment">Lines starting with it are skipped.</param>
        /// <param name="trimming">Which values lose surrounding spaces and tabs.</param>
        public static UAv Csv(string csv, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            var rows = new UAv();
            foreach (var record in ReadCsv(csv, delimiter, quote, escape, comment, trimming))
            {
                rows.Push(new USv(RecordToAv(record)));
            }

            return rows;
        }

        /// <summary>
        /// Number of records in a CSV text (comment and empty lines not counted).
        /// </summary>
        public static int CountRecords(string csv, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            var count = 0;
            foreach (var _ in ReadCsv(csv, delimiter, quote, escape, comment, trimming))
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Number of fields in the first record of a CSV text, 0 when there is none.
        /// </summary>
        public static int CountFields(string csv, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            foreach (var record in ReadCsv(csv, delimiter, quote, escape, comment, trimming))
            {
                return record.Length;
            }

            return 0;
        }

        /// <summary>
        /// The fields of record number row, as a list; an empty list when there is no such
        /// record.
        /// </summary>
        public static UAv NthRecord(string csv, int row, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            var records = new List<string[]>(ReadCsv(csv, delimiter, quote, escape, comment, trimming));
            if (row < 0)
            {
                row += records.Count;
            }

            return row >= 0 && row < records.Count ? RecordToAv(records[row]) : new UAv();
        }

        /// <summary>
        /// Field number index of the first record; an empty string when there is no such field.
        /// </summary>
        public static string NthField(string csv, int index, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            foreach (var record in ReadCsv(csv, delimiter, quote, escape, comment, trimming))
            {
                if (index < 0)
                {
                    index += record.Length;
                }

                return index >= 0 && index < record.Length ? record[index] : Empty;
            }

            return Empty;
        }

        private static IEnumerable<string[]> ReadCsv(string csv, char delimiter, char quote, char escape, char comment, ValueTrimmingOptions trimming)
        {
            if (string.IsNullOrEmpty(csv))
            {
                yield break;
            }

            using (var reader = new CsvReader(new StringReader(csv), false, delimiter, quote, escape, comment, trimming))
            {
                while (reader.ReadNextRecord())
                {
                    var record = new string[reader.FieldCount];
                    for (var i = 0; i < record.Length; i++)
                    {
                        record[i] = reader[i];
                    }

                    yield return record;
                }
            }
        }

        private static UAv RecordToAv(string[] record)
        {
            var fields = new UAv();
            foreach (var field in record)
            {
                fields.Push(new USv(field));
            }

            return fields;
        }

        /// <summary>
        /// Splits a one-line list such as "a, b,\"c,d\"" at delimiter. A field in double quotes
        /// may hold the delimiter, and "" inside it is one quote; fields are trimmed. An empty
        /// string gives no fields.
        /// </summary>
        public static string[] SimpleCsv(this string str, char delimiter)
        {
            var fields = new List<string>();
            if (string.IsNullOrEmpty(str))
            {
                return fields.ToArray();
            }

            var sb = new StringBuilder();
            var inQuotes = false;
            for (var i = 0; i < str.Length; i++)
            {
                var c = str[i];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < str.Length && str[i + 1] == '"')
                        {
                            sb.Append('"');
                            i++;
                        }
                        else
                        {
                            inQuotes = false;
                        }
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                }
                else if (c == delimiter)
                {
                    fields.Add(sb.ToString().Trim());
                    sb.Clear();
                }
                else
                {
                    sb.Append(c);
                }
            }

            fields.Add(sb.ToString().Trim());
            return fields.ToArray();
        }

        #endregion

        #region WordEx

        /// <summary>
        /// Word separators used when none are given: whitespace and the usual punctuation that
        /// ends words.
        /// </summary>
        private static readonly char[] WordExDelims = { ' ', '\t', '\r', '\n', '\f', '\v', ',', '.', ';', ':', '!', '?' };

        /// <summary>
        /// Start and length of every word of str; a word is a run of characters none of which is
        /// in delims.
        /// </summary>
        private static List<(int Start, int Length)> WordExSpans(string str, char[] delims)
        {
            var spans = new List<(int, int)>();
            if (string.IsNullOrEmpty(str))
            {
                return spans;
            }

            var set = delims == null || delims.Length == 0 ? WordExDelims : delims;
            var i = 0;
            while (i < str.Length)
            {
                while (i < str.Length && Array.IndexOf(set, str[i]) >= 0)
                {
                    i++;
                }

                if (i >= str.Length)
                {
                    break;
                }

                var start = i;
                while (i < str.Length && Array.IndexOf(set, str[i]) < 0)
                {
                    i++;
                }

                spans.Add((start, i - start));
            }

            return spans;
        }

        private static int WordExIndex(int index, int count)
        {
            return index < 0 ? index + count : index;
        }

        /// <summary>
        /// All words of str, split at the default separators.
        /// </summary>
        public static string[] ExtractAllWordEx(string str)
        {
            return ExtractAllWordEx(str, null);
        }

        /// <summary>
        /// All words of str, split at the characters of delims.
        /// </summary>
        public static string[] ExtractAllWordEx(string str, char[] delims)
        {
            var spans = WordExSpans(str, delims);
            var words = new string[spans.Count];
            for (var i = 0; i < words.Length; i++)
            {
                words[i] = str.Substring(spans[i].Start, spans[i].Length);
            }

            return words;
        }

        /// <summary>
        /// Word number index of str (default separators); empty when there is no such word.
        /// </summary>
        public static string ExtractWordEx(int index, string str)
        {
            return ExtractWordEx(index, str, null);
        }

        /// <summary>
        /// Word number index of str split at delims; empty when there is no such word.
        /// </summary>
        public static string ExtractWordEx(int index, string str, char[] delims)
        {
            var spans = WordExSpans(str, delims);
            index = WordExIndex(index, spans.Count);
            return index >= 0 && index < spans.Count ? str.Substring(spans[index].Start, spans[index].Length) : Empty;
        }

        /// <summary>
        /// Number of words in str (default separators).
        /// </summary>
        public static int WordExCount(string str)
        {
            return WordExCount(str, null);
        }

        /// <summary>
        /// Number of words in str split at delims.
        /// </summary>
        public static int WordExCount(string str, char[] delims)
        {
            return WordExSpans(str, delims).Count;
        }

        /// <summary>
        /// Character position where word number index of str starts (default separators), -1
        /// when there is no such word.
        /// </summary>
        public static int WordExPosition(int index, string str)
        {
            return WordExPosition(index, str, null);
        }

        /// <summary>
        /// Character position where word number index of str starts, -1 when there is no such
        /// word.
        /// </summary>
        public static int WordExPosition(int index, string str, char[] delims)
        {
            var spans = WordExSpans(str, delims);
            index = WordExIndex(index, spans.Count);
            return index >= 0 && index < spans.Count ? spans[index].Start : -1;
        }

        /// <summary>
        /// True if word is one of the words of str (default separators), compared exactly.
        /// </summary>
        public static bool IsWordExPresent(string word, string str)
        {
            return IsWordExPresent(word, str, null);
        }

        /// <summary>
        /// True if word is one of the words of str split at delims, compared exactly.
        /// </summary>
        public static bool IsWordExPresent(string word, string str, char[] delims)
        {
            if (string.IsNullOrEmpty(word))
            {
                return false;
            }

            foreach (var span in WordExSpans(str, delims))
            {
                if (span.Length == word.Length && string.CompareOrdinal(str, span.Start, word, 0, word.Length) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}

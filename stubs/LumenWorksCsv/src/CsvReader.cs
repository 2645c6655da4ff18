// Stand-in for the LumenWorks CSV reader (not served on NuGet): a small forward-only reader with
// the constructor and members Sputnik's CSV functions call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Reads CSV records one at a time from a <see cref="TextReader"/>.
    /// Records end at CR, LF or CRLF outside quotes; fields are split by the delimiter. A field that
    /// starts with the quote character (after optional spaces or tabs) runs to the matching quote,
    /// so it may hold delimiters and line breaks. Inside quotes, the escape character followed by a
    /// quote (or by itself) gives that character; when escape and quote are the same character, a
    /// doubled quote gives one quote. Lines starting with the comment character and empty lines are
    /// skipped. Unlike the original reader, <see cref="FieldCount"/> is the field count of the
    /// current record, so records may have different lengths.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private const int EndOfData = -1;

        private TextReader _reader;
        private readonly List<string> _fields = new List<string>();
        private string[] _headers;
        private bool _eof;

        /// <summary>
        /// Creates a reader over <paramref name="reader"/>.
        /// </summary>
        /// <param name="reader">The text to read; it is disposed with this reader.</param>
        /// <param name="hasHeaders">True if the first record holds the field names; it is then
        /// not returned as a record.</param>
        /// <param name="delimiter">Field separator.</param>
        /// <param name="quote">Quote character; '\0' turns quoting off.</param>
        /// <param name="escape">Escape character used inside quoted fields.</param>
        /// <param name="comment">Comment character at the start of a line; '\0' turns comments off.</param>
        /// <param name="trimmingOptions">Which values lose their surrounding spaces and tabs.</param>
        public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment,
            ValueTrimmingOptions trimmingOptions)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            HasHeaders = hasHeaders;
            Delimiter = delimiter;
            Quote = quote;
            Escape = escape;
            Comment = comment;
            TrimmingOptions = trimmingOptions;
            CurrentRecordIndex = -1;
        }

        public bool HasHeaders { get; }
        public char Delimiter { get; }
        public char Quote { get; }
        public char Escape { get; }
        public char Comment { get; }
        public ValueTrimmingOptions TrimmingOptions { get; }

        /// <summary>
        /// Zero-based index of the current record (headers not counted); -1 before the first read.
        /// </summary>
        public long CurrentRecordIndex { get; private set; }

        /// <summary>
        /// Number of fields in the current record.
        /// </summary>
        public int FieldCount => _fields.Count;

        /// <summary>
        /// Value of a field of the current record.
        /// </summary>
        public string this[int field]
        {
            get
            {
                if (field < 0 || field >= _fields.Count)
                    throw new ArgumentOutOfRangeException(nameof(field), field, "No such field in the current record.");
                return _fields[field];
            }
        }

        /// <summary>
        /// Moves to the next record.
        /// </summary>
        /// <returns>False when there are no more records.</returns>
        public bool ReadNextRecord()
        {
            if (_reader == null)
                throw new ObjectDisposedException(nameof(CsvReader));

            while (!_eof)
            {
                var c = _reader.Peek();
                if (c == EndOfData)
                {
                    _eof = true;
                    break;
                }

                if (Comment != '\0' && c == Comment)
                {
                    SkipLine();
                    continue;
                }

                if (c == '\r' || c == '\n')
                {
                    SkipLineBreak();
                    continue;
                }

                ReadRecord();

                if (HasHeaders && _headers == null)
                {
                    _headers = _fields.ToArray();
                    continue;
                }

                CurrentRecordIndex++;
                return true;
            }

            _fields.Clear();
            return false;
        }

        public void Dispose()
        {
            _reader?.Dispose();
            _reader = null;
        }

        private void ReadRecord()
        {
            _fields.Clear();
            while (true)
            {
                _fields.Add(ReadField());

                var c = _reader.Peek();
                if (c == Delimiter)
                {
                    _reader.Read();
                    continue;
                }

                if (c == EndOfData)
                {
                    _eof = true;
                }
                else
                {
                    SkipLineBreak();
                }
                return;
            }
        }

        private string ReadField()
        {
            var value = new StringBuilder();

            // Spaces and tabs ahead of a quote are dropped; ahead of plain text they belong to it.
            while (IsBlank(_reader.Peek()))
                value.Append((char)_reader.Read());

            if (Quote == '\0' || _reader.Peek() != Quote)
            {
                while (!IsFieldEnd(_reader.Peek()))
                    value.Append((char)_reader.Read());

                var plain = value.ToString();
                return (TrimmingOptions & ValueTrimmingOptions.UnquotedOnly) != 0 ? plain.Trim(' ', '\t') : plain;
            }

            value.Clear();
            _reader.Read(); // opening quote

            while (true)
            {
                var c = _reader.Read();
                if (c == EndOfData)
                    break;

                if (c == Escape && Escape != Quote)
                {
                    var next = _reader.Peek();
                    if (next == Quote || next == Escape)
                    {
                        value.Append((char)_reader.Read());
                        continue;
                    }
                }

                if (c == Quote)
                {
                    if (Escape == Quote && _reader.Peek() == Quote)
                    {
                        value.Append((char)_reader.Read());
                        continue;
                    }
                    break; // closing quote
                }

                value.Append((char)c);
            }

            var quoted = value.ToString();
            if ((TrimmingOptions & ValueTrimmingOptions.QuotedOnly) != 0)
                quoted = quoted.Trim(' ', '\t');

            // Text between the closing quote and the next delimiter is kept, without blanks.
            StringBuilder rest = null;
            while (!IsFieldEnd(_reader.Peek()))
            {
                var c = (char)_reader.Read();
                if (c == ' ' || c == '\t')
                    continue;
                (rest ??= new StringBuilder()).Append(c);
            }

            return rest == null ? quoted : quoted + rest;
        }

        private bool IsBlank(int c)
        {
            return (c == ' ' || c == '\t') && c != Delimiter;
        }

        private bool IsFieldEnd(int c)
        {
            return c == EndOfData || c == Delimiter || c == '\r' || c == '\n';
        }

        private void SkipLine()
        {
            while (true)
            {
                var c = _reader.Peek();
                if (c == EndOfData)
                {
                    _eof = true;
                    return;
                }
                if (c == '\r' || c == '\n')
                {
                    SkipLineBreak();
                    return;
                }
                _reader.Read();
            }
        }

        private void SkipLineBreak()
        {
            var c = _reader.Read();
            if (c == '\r' && _reader.Peek() == '\n')
                _reader.Read();
        }
    }
}

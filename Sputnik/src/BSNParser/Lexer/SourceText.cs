using Sputnik.BSNParser.Parser;
using System;
using System.Collections.Generic;

namespace Sputnik.BSNParser.Lexer {
	/// <summary>
	/// The whole text being tokenized with the offsets where its lines start, so any offset can be
	/// turned into a line, a column and the text of its line. Line breaks are "\r\n", "\n" and
	/// "\r", as TextReader.ReadLine counts them.
	/// </summary>
	public sealed class SourceText {
		private readonly String text;
		private readonly Int32[] lineStarts;
		private readonly String fileName;
		// Tokens come line by line, so the text of the last line asked for is kept.
		private Int32 cachedLine = -1;
		private String cachedLineText;

		public SourceText(String text, String fileName) {
			this.text = text ?? String.Empty;
			this.fileName = fileName;
			List<Int32> starts = new List<Int32> { 0 };
			for (Int32 i = 0; i < this.text.Length; i++) {
				Char ch = this.text[i];
				if (ch == '\r') {
					if (i + 1 < this.text.Length && this.text[i + 1] == '\n') {
						i++;
					}
					starts.Add(i + 1);
				} else if (ch == '\n') {
					starts.Add(i + 1);
				}
			}
			lineStarts = starts.ToArray();
		}

		public Int32 Length => text.Length;

		public Char this[Int32 index] => text[index];

		/// <summary>
		/// Zero-based number of the line holding offset index.
		/// </summary>
		public Int32 GetLineIndex(Int32 index) {
			Int32 found = Array.BinarySearch(lineStarts, index);
			return found >= 0 ? found : ~found - 1;
		}

		/// <summary>
		/// Text of the zero-based line, without its line break.
		/// </summary>
		public String GetLineText(Int32 lineIndex) {
			if (lineIndex == cachedLine) {
				return cachedLineText;
			}
			Int32 start = lineStarts[lineIndex];
			Int32 end = start;
			while (end < text.Length && text[end] != '\r' && text[end] != '\n') {
				end++;
			}
			cachedLineText = text.Substring(start, end - start);
			cachedLine = lineIndex;
			return cachedLineText;
		}

		/// <summary>
		/// Offset of the end of the line that starts at or before index (the first line break
		/// character, or the end of the text).
		/// </summary>
		public Int32 GetLineEnd(Int32 index) {
			Int32 end = index;
			while (end < text.Length && text[end] != '\r' && text[end] != '\n') {
				end++;
			}
			return end;
		}

		public LineInfo GetPosition(Int32 index, Int32 length) {
			Int32 lineIndex = GetLineIndex(index);
			return new LineInfo(index, lineIndex + 1, index - lineStarts[lineIndex] + 1, text.Substring(index, length), GetLineText(lineIndex), fileName);
		}

		/// <summary>
		/// Position of the end of input. A final line break does not open a new line here, so the
		/// end is reported on the last line of text, just after its last character; Index is still
		/// the length of the text.
		/// </summary>
		public LineInfo GetEndPosition() {
			Int32 end = text.Length;
			if (end > 0 && text[end - 1] == '\n') {
				end--;
				if (end > 0 && text[end - 1] == '\r') {
					end--;
				}
			} else if (end > 0 && text[end - 1] == '\r') {
				end--;
			}
			Int32 lineIndex = GetLineIndex(end);
			return new LineInfo(text.Length, lineIndex + 1, end - lineStarts[lineIndex] + 1, String.Empty, GetLineText(lineIndex), fileName);
		}
	}
}

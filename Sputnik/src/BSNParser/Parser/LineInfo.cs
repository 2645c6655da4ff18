using System;

namespace Sputnik.BSNParser.Parser {
	/// <summary>
	/// Where a token stands in the parsed text. Line and Column count from 1, Index is the
	/// zero-based character offset. Text is the token's own text and LineText the whole line it
	/// starts on, without the line break.
	/// </summary>
	public struct LineInfo {
		private readonly Int64 index;
		private readonly Int32 line;
		private readonly Int32 column;
		private readonly String text;
		private readonly String lineText;
		private readonly String fileName;

		public LineInfo(Int64 index, Int32 line, Int32 column, String text, String lineText, String fileName) {
			this.index = index;
			this.line = line;
			this.column = column;
			this.text = text;
			this.lineText = lineText;
			this.fileName = fileName;
		}

		public Int64 Index => index;

		public Int32 Line => line;

		public Int32 Column => column;

		public String Text => text;

		public String LineText => lineText;

		/// <summary>
		/// The name of the parsed source when the tokenizer was given one; null otherwise.
		/// </summary>
		public String FileName => fileName;

		public override String ToString() {
			String where = "(" + line + "," + column + ")";
			return String.IsNullOrEmpty(fileName) ? where : fileName + where;
		}
	}
}

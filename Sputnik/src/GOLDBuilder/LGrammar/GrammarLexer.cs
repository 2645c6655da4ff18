using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using System;
using System.Collections.Generic;
using System.Text;

namespace GOLDBuilder.LGrammar {
	/// <summary>
	/// Splits grammar text into meta-language tokens. Line breaks are tokens because a
	/// definition ends at the end of its line. "!" starts a comment to the end of the line and
	/// "!*" ... "*!" a block comment.
	/// </summary>
	public static class GrammarLexer {
		public static List<GrammarToken> Tokenize(String text) {
			List<GrammarToken> tokens = new List<GrammarToken>();
			Int32 pos = 0;
			Int32 line = 1;
			Int32 lineStart = 0;
			while (pos < text.Length) {
				Char ch = text[pos];
				Int32 column = pos - lineStart + 1;
				if (ch == '\r' || ch == '\n') {
					if (ch == '\r' && pos + 1 < text.Length && text[pos + 1] == '\n') {
						pos++;
					}
					pos++;
					tokens.Add(new GrammarToken(GrammarTokenKind.Newline, "", line, column));
					line++;
					lineStart = pos;
					continue;
				}
				if (Char.IsWhiteSpace(ch)) {
					pos++;
					continue;
				}
				if (ch == '!') {
					if (pos + 1 < text.Length && text[pos + 1] == '*') {
						Int32 close = text.IndexOf("*!", pos + 2, StringComparison.Ordinal);
						if (close < 0) {
							throw new GrammarException("Block comment is not closed with *!.", line);
						}
						// Line breaks inside the comment still count, but no Newline token is made.
						for (Int32 i = pos; i < close; i++) {
							if (text[i] == '\n' || (text[i] == '\r' && (i + 1 >= text.Length || text[i + 1] != '\n'))) {
								line++;
								lineStart = i + 1;
							}
						}
						pos = close + 2;
						continue;
					}
					while (pos < text.Length && text[pos] != '\r' && text[pos] != '\n') {
						pos++;
					}
					continue;
				}
				switch (ch) {
					case '"':
						tokens.Add(new GrammarToken(GrammarTokenKind.ParameterName, ReadDelimited(text, ref pos, '"', line), line, column));
						continue;
					case '<':
						tokens.Add(new GrammarToken(GrammarTokenKind.Nonterminal, ReadDelimited(text, ref pos, '>', line).Trim(), line, column));
						continue;
					case '{':
						tokens.Add(new GrammarToken(GrammarTokenKind.SetName, ReadDelimited(text, ref pos, '}', line).Trim(), line, column));
						continue;
					case '[':
						tokens.Add(new GrammarToken(GrammarTokenKind.SetLiteral, ReadSetLiteral(text, ref pos, line), line, column));
						continue;
					case '\'':
						tokens.Add(new GrammarToken(GrammarTokenKind.Literal, ReadLiteral(text, ref pos, line), line, column));
						continue;
					case ':':
						if (String.CompareOrdinal(text, pos, "::=", 0, 3) == 0) {
							tokens.Add(new GrammarToken(GrammarTokenKind.Defines, "::=", line, column));
							pos += 3;
							continue;
						}
						break;
					case '=':
						tokens.Add(new GrammarToken(GrammarTokenKind.Equals, "=", line, column));
						pos++;
						continue;
					case '|':
						tokens.Add(new GrammarToken(GrammarTokenKind.Pipe, "|", line, column));
						pos++;
						continue;
					case '+':
						tokens.Add(new GrammarToken(GrammarTokenKind.Plus, "+", line, column));
						pos++;
						continue;
					case '-':
						tokens.Add(new GrammarToken(GrammarTokenKind.Minus, "-", line, column));
						pos++;
						continue;
					case '*':
						tokens.Add(new GrammarToken(GrammarTokenKind.Star, "*", line, column));
						pos++;
						continue;
					case '?':
						tokens.Add(new GrammarToken(GrammarTokenKind.Question, "?", line, column));
						pos++;
						continue;
					case '(':
						tokens.Add(new GrammarToken(GrammarTokenKind.OpenParen, "(", line, column));
						pos++;
						continue;
					case ')':
						tokens.Add(new GrammarToken(GrammarTokenKind.CloseParen, ")", line, column));
						pos++;
						continue;
				}
				if (IsWordStart(ch)) {
					Int32 start = pos;
					while (pos < text.Length && IsWordChar(text[pos])) {
						pos++;
					}
					tokens.Add(new GrammarToken(GrammarTokenKind.Identifier, text.Substring(start, pos - start), line, column));
					continue;
				}
				throw new GrammarException("Unexpected character '" + ch + "' at column " + column + ".", line);
			}
			tokens.Add(new GrammarToken(GrammarTokenKind.Newline, "", line, pos - lineStart + 1));
			tokens.Add(new GrammarToken(GrammarTokenKind.End, "", line, pos - lineStart + 1));
			return tokens;
		}

		public static Boolean IsWordStart(Char ch) {
			return Char.IsLetterOrDigit(ch) || ch == '_';
		}

		public static Boolean IsWordChar(Char ch) {
			return Char.IsLetterOrDigit(ch) || ch == '_' || ch == '.' || ch == '-';
		}

		private static String ReadDelimited(String text, ref Int32 pos, Char close, Int32 line) {
			Int32 start = pos + 1;
			Int32 end = start;
			while (end < text.Length && text[end] != close) {
				if (text[end] == '\r' || text[end] == '\n') {
					throw new GrammarException("'" + close + "' missing before the end of the line.", line);
				}
				end++;
			}
			if (end >= text.Length) {
				throw new GrammarException("'" + close + "' missing before the end of the grammar.", line);
			}
			pos = end + 1;
			return text.Substring(start, end - start);
		}

		/// <summary>
		/// 'text' with '' standing for a quote inside; '' on its own is the quote character.
		/// </summary>
		private static String ReadLiteral(String text, ref Int32 pos, Int32 line) {
			if (pos + 1 < text.Length && text[pos + 1] == '\'' && (pos + 2 >= text.Length || text[pos + 2] != '\'')) {
				pos += 2;
				return "'";
			}
			StringBuilder sb = new StringBuilder();
			Int32 i = pos + 1;
			while (true) {
				if (i >= text.Length || text[i] == '\r' || text[i] == '\n') {
					throw new GrammarException("Closing quote missing.", line);
				}
				if (text[i] == '\'') {
					if (i + 1 < text.Length && text[i + 1] == '\'') {
						sb.Append('\'');
						i += 2;
						continue;
					}
					break;
				}
				sb.Append(text[i]);
				i++;
			}
			pos = i + 1;
			return sb.ToString();
		}

		/// <summary>
		/// [chars]: characters stand for themselves; text between single quotes is taken
		/// literally (so ']' and '[' can be written '[]'), and '' is the quote character.
		/// </summary>
		private static String ReadSetLiteral(String text, ref Int32 pos, Int32 line) {
			StringBuilder sb = new StringBuilder();
			Int32 i = pos + 1;
			while (true) {
				if (i >= text.Length || text[i] == '\r' || text[i] == '\n') {
					throw new GrammarException("']' missing in character set.", line);
				}
				Char ch = text[i];
				if (ch == ']') {
					break;
				}
				if (ch == '\'') {
					if (i + 1 < text.Length && text[i + 1] == '\'') {
						sb.Append('\'');
						i += 2;
						continue;
					}
					Int32 close = i + 1;
					while (close < text.Length && text[close] != '\'' && text[close] != '\r' && text[close] != '\n') {
						close++;
					}
					if (close >= text.Length || text[close] != '\'') {
						throw new GrammarException("Closing quote missing in character set.", line);
					}
					sb.Append(text, i + 1, close - i - 1);
					i = close + 1;
					continue;
				}
				sb.Append(ch);
				i++;
			}
			pos = i + 1;
			return sb.ToString();
		}
	}
}

using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Parser;
using System;
using System.IO;

namespace Sputnik.BSNParser.Lexer {
	/// <summary>
	/// Splits text into terminals with the grammar's DFA, always taking the longest match. Line
	/// comments run to the end of their line and block comments to the first comment end (they do
	/// not nest); both come back whole with their own message.
	/// </summary>
	public class Tokenizer : ITokenizer<TextToken> {
		private readonly CompiledGrammar grammar;
		private readonly SourceText source;
		private Int32 offset;

		public Tokenizer(TextReader reader, CompiledGrammar grammar, String fileName) {
			if (reader == null) {
				throw new ArgumentNullException(nameof(reader));
			}
			if (grammar == null) {
				throw new ArgumentNullException(nameof(grammar));
			}
			this.grammar = grammar;
			source = new SourceText(reader.ReadToEnd(), fileName);
		}

		public CompiledGrammar Grammar => grammar;

		/// <summary>
		/// Reads the next token. TokenRead also covers whitespace and the end of input (which is
		/// returned again on every later call); CommentLineRead and CommentBlockRead give a whole
		/// comment; LexicalError gives a one-character Error token for text no terminal accepts,
		/// and CommentError a block comment left open at the end of input.
		/// </summary>
		public ParseMessage NextToken(out TextToken token) {
			if (offset >= source.Length) {
				token = new TextToken(grammar.EndSymbol, source.GetEndPosition());
				return ParseMessage.TokenRead;
			}
			Symbol symbol;
			Int32 length = Match(offset, out symbol);
			if (symbol == null || length == 0) {
				// One character is consumed so the caller can go on after reporting it.
				token = new TextToken(grammar.ErrorSymbol, source.GetPosition(offset, 1));
				offset++;
				return ParseMessage.LexicalError;
			}
			Int32 start = offset;
			switch (symbol.Kind) {
				case SymbolKind.CommentLine: {
					Int32 end = source.GetLineEnd(start + length);
					token = new TextToken(symbol, source.GetPosition(start, end - start));
					offset = end;
					return ParseMessage.CommentLineRead;
				}
				case SymbolKind.CommentStart: {
					Int32 scan = start + length;
					while (scan < source.Length) {
						Int32 innerLength = MatchCommentEnd(scan);
						if (innerLength > 0) {
							scan += innerLength;
							token = new TextToken(symbol, source.GetPosition(start, scan - start));
							offset = scan;
							return ParseMessage.CommentBlockRead;
						}
						scan++;
					}
					token = new TextToken(symbol, source.GetPosition(start, source.Length - start));
					offset = source.Length;
					return ParseMessage.CommentError;
				}
				default:
					token = new TextToken(symbol, source.GetPosition(start, length));
					offset += length;
					return ParseMessage.TokenRead;
			}
		}

		/// <summary>
		/// The length of a comment end starting at start, or 0. The DFA run stops as soon as no
		/// comment end can be reached any more, so text inside a comment costs one step per
		/// character.
		/// </summary>
		private Int32 MatchCommentEnd(Int32 start) {
			Boolean[] reach = grammar.CommentEndReach;
			DfaState state = grammar.DfaInitialState;
			for (Int32 i = start; i < source.Length; i++) {
				state = state.GetTarget(source[i]);
				if (state == null || !reach[state.Index]) {
					return 0;
				}
				if (state.AcceptSymbol != null && state.AcceptSymbol.Kind == SymbolKind.CommentEnd) {
					return i + 1 - start;
				}
			}
			return 0;
		}

		/// <summary>
		/// Runs the DFA from start and returns the length of the longest accepted text with its
		/// symbol, or 0 and null when nothing is accepted.
		/// </summary>
		private Int32 Match(Int32 start, out Symbol symbol) {
			DfaState state = grammar.DfaInitialState;
			symbol = null;
			Int32 acceptedLength = 0;
			Int32 i = start;
			while (i < source.Length) {
				state = state.GetTarget(source[i]);
				if (state == null) {
					break;
				}
				i++;
				if (state.AcceptSymbol != null) {
					symbol = state.AcceptSymbol;
					acceptedLength = i - start;
				}
			}
			return acceptedLength;
		}
	}
}

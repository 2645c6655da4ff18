using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Lexer;
using Sputnik.BSNParser.Parser;
using System;
using System.IO;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Feeds the DFA tokenizer's terminals to a semantic parse as T objects. Whitespace and
	/// comments are skipped here, so no object is built for them.
	/// </summary>
	internal sealed class SemanticTokenizer<T> : ITokenizer<T> where T : SemanticToken {
		private readonly Tokenizer tokenizer;
		private readonly SemanticTypeActions<T> actions;

		public SemanticTokenizer(TextReader reader, SemanticTypeActions<T> actions, String fileName) {
			this.actions = actions;
			tokenizer = new Tokenizer(reader, actions.Grammar, fileName);
		}

		public CompiledGrammar Grammar => actions.Grammar;

		public ParseMessage NextToken(out T token) {
			while (true) {
				TextToken text;
				ParseMessage message = tokenizer.NextToken(out text);
				switch (message) {
					case ParseMessage.TokenRead:
						if (text.Symbol.Kind == SymbolKind.Noise) {
							continue;
						}
						break;
					case ParseMessage.CommentLineRead:
					case ParseMessage.CommentBlockRead:
						continue;
				}
				token = actions.CreateTerminal(text.Symbol, text.Position);
				return message;
			}
		}
	}
}

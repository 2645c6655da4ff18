using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;

namespace Sputnik.BSNParser.Parser {
	/// <summary>
	/// Drives the LALR parse table over the tokens of a tokenizer. Subclasses decide what a
	/// reduction produces.
	/// </summary>
	public abstract class LalrProcessor<T> where T : class, IToken {
		private readonly ITokenizer<T> tokenizer;
		private readonly CompiledGrammar grammar;
		private readonly List<LalrState> stateStack = new List<LalrState>();
		private readonly List<T> tokenStack = new List<T>();
		private T lookahead;
		private T currentToken;
		private Boolean accepted;

		protected LalrProcessor(ITokenizer<T> tokenizer) {
			if (tokenizer == null) {
				throw new ArgumentNullException(nameof(tokenizer));
			}
			this.tokenizer = tokenizer;
			grammar = tokenizer.Grammar;
			stateStack.Add(grammar.InitialLalrState);
			tokenStack.Add(null);
		}

		/// <summary>
		/// The token of the last step: the token just read, the result of the last reduction, the
		/// root after Accept, or the token that caused an error.
		/// </summary>
		public T CurrentToken => currentToken;

		public LalrState CurrentState => stateStack[stateStack.Count - 1];

		/// <summary>
		/// The token read but not yet shifted, if any.
		/// </summary>
		protected T Lookahead => lookahead;

		/// <summary>
		/// Builds the token for a reduction of rule over children (the tokens of its symbols in
		/// order). Setting eliminated tells that one of the children was passed on unchanged.
		/// </summary>
		protected abstract T CreateReduction(Rule rule, IList<T> children, out Boolean eliminated);

		/// <summary>
		/// Runs until the input is accepted or an error stops the parse, and returns Accept or
		/// the error message.
		/// </summary>
		public ParseMessage ParseAll() {
			while (true) {
				ParseMessage message = Parse();
				switch (message) {
					case ParseMessage.TokenRead:
					case ParseMessage.Reduction:
					case ParseMessage.CommentLineRead:
					case ParseMessage.CommentBlockRead:
						continue;
					default:
						return message;
				}
			}
		}

		/// <summary>
		/// Performs one step: reads a token (TokenRead, a comment message or a lexical error),
		/// or feeds the pending token to the table (Reduction, Accept or SyntaxError; a shift
		/// goes straight on to read the next token).
		/// </summary>
		public ParseMessage Parse() {
			if (accepted) {
				return ParseMessage.Accept;
			}
			while (true) {
				if (lookahead == null) {
					T token;
					ParseMessage message = tokenizer.NextToken(out token);
					switch (message) {
						case ParseMessage.TokenRead:
							if (token.Symbol.Kind == SymbolKind.Noise) {
								continue;
							}
							lookahead = token;
							currentToken = token;
							return ParseMessage.TokenRead;
						case ParseMessage.CommentLineRead:
						case ParseMessage.CommentBlockRead:
							return message;
						default:
							if (token != null) {
								currentToken = token;
							}
							return message;
					}
				}
				switch (ParseToken(lookahead)) {
					case TokenParseResult.Shift:
						lookahead = null;
						continue;
					case TokenParseResult.ReduceNormal:
					case TokenParseResult.ReduceEliminated:
						return ParseMessage.Reduction;
					case TokenParseResult.Accept:
						accepted = true;
						currentToken = tokenStack[tokenStack.Count - 1];
						return ParseMessage.Accept;
					case TokenParseResult.SyntaxError:
						currentToken = lookahead;
						return ParseMessage.SyntaxError;
					default:
						currentToken = lookahead;
						return ParseMessage.InternalError;
				}
			}
		}

		private TokenParseResult ParseToken(T token) {
			LalrAction action = CurrentState.GetAction(token.Symbol);
			if (action == null) {
				return TokenParseResult.SyntaxError;
			}
			switch (action.Action) {
				case LalrActionType.Shift:
					stateStack.Add(grammar.GetLalrState(action.Target));
					tokenStack.Add(token);
					return TokenParseResult.Shift;
				case LalrActionType.Reduce: {
					Rule rule = grammar.GetRule(action.Target);
					Int32 count = rule.SymbolCount;
					Int32 first = tokenStack.Count - count;
					if (first < 1) {
						return TokenParseResult.InternalError;
					}
					T[] children = tokenStack.GetRange(first, count).ToArray();
					Boolean eliminated;
					T result = CreateReduction(rule, children, out eliminated);
					stateStack.RemoveRange(first, count);
					tokenStack.RemoveRange(first, count);
					LalrAction jump = CurrentState.GetAction(rule.RuleSymbol);
					if (jump == null || jump.Action != LalrActionType.Goto) {
						return TokenParseResult.InternalError;
					}
					stateStack.Add(grammar.GetLalrState(jump.Target));
					tokenStack.Add(result);
					currentToken = result;
					return eliminated ? TokenParseResult.ReduceEliminated : TokenParseResult.ReduceNormal;
				}
				case LalrActionType.Accept:
					return TokenParseResult.Accept;
				default:
					return TokenParseResult.InternalError;
			}
		}
	}
}

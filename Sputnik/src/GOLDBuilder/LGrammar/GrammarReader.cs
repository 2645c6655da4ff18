using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using System;
using System.Collections.Generic;

namespace GOLDBuilder.LGrammar {
	/// <summary>
	/// Reads the statements of a grammar text. Each statement starts on a new line:
	/// "Parameter" = values, {Set} = set expression, Terminal = regular expression (the name may
	/// be several words, or quoted), and
	/// &lt;Rule&gt; ::= symbols. A statement goes on over the following lines when they start
	/// with '|' (more alternatives), or, for sets, with '+' or '-'.
	/// </summary>
	public sealed class GrammarReader {
		private readonly List<GrammarToken> tokens;
		private Int32 pos;

		private GrammarReader(List<GrammarToken> tokens) {
			this.tokens = tokens;
		}

		public static GrammarDefinition Read(String text) {
			GrammarReader reader = new GrammarReader(GrammarLexer.Tokenize(text ?? String.Empty));
			return reader.ReadAll();
		}

		private GrammarToken Current => tokens[pos];

		private GrammarToken Next() {
			GrammarToken token = tokens[pos];
			if (token.Kind != GrammarTokenKind.End) {
				pos++;
			}
			return token;
		}

		private GrammarToken Expect(GrammarTokenKind kind, String what) {
			if (Current.Kind != kind) {
				throw new GrammarException(what + " expected but found " + Current + ".", Current.Line);
			}
			return Next();
		}

		private void SkipNewlines() {
			while (Current.Kind == GrammarTokenKind.Newline) {
				pos++;
			}
		}

		/// <summary>
		/// True when the first token after any line breaks is one of kinds; the line breaks are
		/// then consumed.
		/// </summary>
		private Boolean ContinuesWith(params GrammarTokenKind[] kinds) {
			Int32 look = pos;
			while (tokens[look].Kind == GrammarTokenKind.Newline) {
				look++;
			}
			if (Array.IndexOf(kinds, tokens[look].Kind) >= 0) {
				pos = look;
				return true;
			}
			return false;
		}

		private void EndStatement() {
			if (Current.Kind != GrammarTokenKind.Newline && Current.Kind != GrammarTokenKind.End) {
				throw new GrammarException("Unexpected " + Current + " at column " + Current.Column + ".", Current.Line);
			}
		}

		private GrammarDefinition ReadAll() {
			GrammarDefinition grammar = new GrammarDefinition();
			while (true) {
				SkipNewlines();
				GrammarToken first = Current;
				switch (first.Kind) {
					case GrammarTokenKind.End:
						return grammar;
					case GrammarTokenKind.ParameterName:
						grammar.Parameters.Add(ReadParameter());
						break;
					case GrammarTokenKind.SetName:
						grammar.Sets.Add(ReadSet());
						break;
					case GrammarTokenKind.Nonterminal:
						ReadProductions(grammar.Productions);
						break;
					case GrammarTokenKind.Identifier:
					case GrammarTokenKind.Literal:
						grammar.Terminals.Add(ReadTerminal());
						break;
					default:
						throw new GrammarException("A definition cannot start with " + first + ".", first.Line);
				}
				EndStatement();
			}
		}

		private GrammarParameter ReadParameter() {
			GrammarToken name = Next();
			Expect(GrammarTokenKind.Equals, "'='");
			List<GrammarToken> values = new List<GrammarToken>();
			while (true) {
				while (IsParameterValue(Current.Kind)) {
					values.Add(Next());
				}
				if (!ContinuesWith(GrammarTokenKind.Pipe)) {
					break;
				}
				Next();
			}
			if (values.Count == 0) {
				throw new GrammarException("Parameter \"" + name.Text + "\" has no value.", name.Line);
			}
			return new GrammarParameter(name.Text, values, name.Line);
		}

		private static Boolean IsParameterValue(GrammarTokenKind kind) {
			return kind == GrammarTokenKind.Literal || kind == GrammarTokenKind.Identifier || kind == GrammarTokenKind.Nonterminal || kind == GrammarTokenKind.SetName || kind == GrammarTokenKind.SetLiteral || kind == GrammarTokenKind.ParameterName;
		}

		private SetDefinition ReadSet() {
			GrammarToken name = Next();
			Expect(GrammarTokenKind.Equals, "'='");
			SetDefinition set = new SetDefinition(name.Text, name.Line);
			set.Items.Add(ReadSetItem());
			set.Subtract.Add(false);
			while (ContinuesWith(GrammarTokenKind.Plus, GrammarTokenKind.Minus)) {
				Boolean subtract = Next().Kind == GrammarTokenKind.Minus;
				set.Items.Add(ReadSetItem());
				set.Subtract.Add(subtract);
			}
			return set;
		}

		private GrammarToken ReadSetItem() {
			if (Current.Kind == GrammarTokenKind.SetName || Current.Kind == GrammarTokenKind.SetLiteral) {
				return Next();
			}
			throw new GrammarException("A {set name} or [set literal] expected but found " + Current + ".", Current.Line);
		}

		private TerminalDefinition ReadTerminal() {
			GrammarToken first = Current;
			List<String> words = new List<String>();
			if (first.Kind == GrammarTokenKind.Literal) {
				// A quoted name, for terminals that are not plain words: '<<>>' = '<<>>'.
				words.Add(Next().Text);
			} else {
				while (Current.Kind == GrammarTokenKind.Identifier) {
					words.Add(Next().Text);
				}
			}
			Expect(GrammarTokenKind.Equals, "'='");
			RegexNode expression = ReadAlternation(false);
			return new TerminalDefinition(String.Join(" ", words), expression, first.Line);
		}

		private RegexNode ReadAlternation(Boolean nested) {
			List<RegexNode> alternatives = new List<RegexNode>();
			alternatives.Add(ReadSequence(nested));
			while (nested ? SkipAndCheck(GrammarTokenKind.Pipe) : ContinuesWith(GrammarTokenKind.Pipe)) {
				Next();
				alternatives.Add(ReadSequence(nested));
			}
			return alternatives.Count == 1 ? alternatives[0] : RegexNode.ForChildren(RegexNodeKind.Alternation, alternatives);
		}

		private Boolean SkipAndCheck(GrammarTokenKind kind) {
			SkipNewlines();
			return Current.Kind == kind;
		}

		private RegexNode ReadSequence(Boolean nested) {
			List<RegexNode> items = new List<RegexNode>();
			while (true) {
				if (nested) {
					SkipNewlines();
				}
				RegexNode item;
				switch (Current.Kind) {
					case GrammarTokenKind.SetName:
					case GrammarTokenKind.SetLiteral:
						item = RegexNode.ForSet(Next());
						break;
					case GrammarTokenKind.Literal:
					case GrammarTokenKind.Identifier:
						item = RegexNode.ForText(Next().Text);
						if (item.Text.Length == 0) {
							throw new GrammarException("Empty literal in a regular expression.", Current.Line);
						}
						break;
					case GrammarTokenKind.OpenParen:
						Next();
						item = ReadAlternation(true);
						SkipNewlines();
						Expect(GrammarTokenKind.CloseParen, "')'");
						break;
					default:
						if (items.Count == 0) {
							throw new GrammarException("Regular expression expected but found " + Current + ".", Current.Line);
						}
						return items.Count == 1 ? items[0] : RegexNode.ForChildren(RegexNodeKind.Sequence, items);
				}
				while (true) {
					if (Current.Kind == GrammarTokenKind.Star) {
						item = RegexNode.ForChildren(RegexNodeKind.Star, new[] { item });
					} else if (Current.Kind == GrammarTokenKind.Plus) {
						item = RegexNode.ForChildren(RegexNodeKind.Plus, new[] { item });
					} else if (Current.Kind == GrammarTokenKind.Question) {
						item = RegexNode.ForChildren(RegexNodeKind.Optional, new[] { item });
					} else {
						break;
					}
					Next();
				}
				items.Add(item);
			}
		}

		private void ReadProductions(List<ProductionDefinition> productions) {
			GrammarToken head = Next();
			Expect(GrammarTokenKind.Defines, "'::='");
			while (true) {
				List<GrammarToken> symbols = new List<GrammarToken>();
				while (Current.Kind == GrammarTokenKind.Nonterminal || Current.Kind == GrammarTokenKind.Literal || Current.Kind == GrammarTokenKind.Identifier) {
					symbols.Add(Next());
				}
				productions.Add(new ProductionDefinition(head.Text, symbols, symbols.Count > 0 ? symbols[0].Line : head.Line));
				if (Current.Kind == GrammarTokenKind.Pipe) {
					Next();
					continue;
				}
				EndStatement();
				if (!ContinuesWith(GrammarTokenKind.Pipe)) {
					return;
				}
				Next();
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik.BSNParser.Syntax {
	/// <summary>
	/// Reads the rule declarations of [Rule] attributes: "&lt;Head&gt; ::= items" where an item is
	/// &lt;Nonterminal&gt;, 'quoted terminal' ('' inside quotes is a quote, and '' alone the quote
	/// terminal), (Special) or a bare terminal name, each optionally prefixed with '~'. Any
	/// amount of whitespace, line breaks included, separates the items.
	/// </summary>
	public static class RuleDeclarationParser {
		public static Boolean TryParse(String text, out RuleDeclaration declaration, out String error) {
			declaration = null;
			error = null;
			if (text == null) {
				error = "The rule declaration is missing.";
				return false;
			}
			Int32 pos = 0;
			SkipSpace(text, ref pos);
			SymbolReference head;
			if (!ReadSymbol(text, ref pos, out head, out error)) {
				return false;
			}
			if (head.Kind != SymbolReferenceKind.Nonterminal || head.Hidden) {
				error = "Rule '" + text + "' must start with a nonterminal.";
				return false;
			}
			SkipSpace(text, ref pos);
			if (String.CompareOrdinal(text, pos, "::=", 0, 3) != 0) {
				error = "Rule '" + text + "' has no '::='.";
				return false;
			}
			pos += 3;
			List<SymbolReference> symbols = new List<SymbolReference>();
			while (true) {
				SkipSpace(text, ref pos);
				if (pos >= text.Length) {
					break;
				}
				SymbolReference symbol;
				if (!ReadSymbol(text, ref pos, out symbol, out error)) {
					error = "Rule '" + text + "': " + error;
					return false;
				}
				symbols.Add(symbol);
			}
			declaration = new RuleDeclaration(head, symbols);
			return true;
		}

		private static void SkipSpace(String text, ref Int32 pos) {
			while (pos < text.Length && Char.IsWhiteSpace(text[pos])) {
				pos++;
			}
		}

		private static Boolean ReadSymbol(String text, ref Int32 pos, out SymbolReference symbol, out String error) {
			symbol = null;
			error = null;
			Boolean hidden = false;
			if (pos < text.Length && text[pos] == '~') {
				hidden = true;
				pos++;
			}
			if (pos >= text.Length || Char.IsWhiteSpace(text[pos])) {
				error = "symbol expected at position " + pos + ".";
				return false;
			}
			Char first = text[pos];
			if (first == '<') {
				Int32 end = text.IndexOf('>', pos + 1);
				if (end < 0) {
					error = "'>' missing after '" + text.Substring(pos) + "'.";
					return false;
				}
				symbol = new SymbolReference(text.Substring(pos + 1, end - pos - 1).Trim(), SymbolReferenceKind.Nonterminal, hidden);
				pos = end + 1;
				return true;
			}
			if (first == '\'') {
				// '' right away is the quote terminal itself.
				if (pos + 1 < text.Length && text[pos + 1] == '\'' && (pos + 2 >= text.Length || text[pos + 2] != '\'')) {
					symbol = new SymbolReference("'", SymbolReferenceKind.Terminal, hidden);
					pos += 2;
					return true;
				}
				StringBuilder sb = new StringBuilder();
				Int32 i = pos + 1;
				while (true) {
					if (i >= text.Length) {
						error = "closing quote missing in " + text.Substring(pos) + ".";
						return false;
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
				symbol = new SymbolReference(sb.ToString(), SymbolReferenceKind.Terminal, hidden);
				pos = i + 1;
				return true;
			}
			Int32 start = pos;
			while (pos < text.Length && !Char.IsWhiteSpace(text[pos])) {
				pos++;
			}
			String word = text.Substring(start, pos - start);
			if (word.Length > 2 && word[0] == '(' && word[word.Length - 1] == ')') {
				symbol = new SymbolReference(word.Substring(1, word.Length - 2), SymbolReferenceKind.Special, hidden);
			} else {
				symbol = new SymbolReference(word, SymbolReferenceKind.Terminal, hidden);
			}
			return true;
		}
	}
}

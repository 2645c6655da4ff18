using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using GOLDBuilder.LGrammar;
using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GOLDBuilder.LBuild {
	/// <summary>
	/// Compiles grammar text in GOLD's meta-language into compiled grammar tables. Log holds
	/// what the last build reported; a Critical entry means no tables were produced.
	/// </summary>
	public static class Builder {
		private static readonly Object buildLock = new Object();

		/// <summary>
		/// Entries of the most recent build, in the order they were found.
		/// </summary>
		public static List<SysLogItem> Log { get; } = new List<SysLogItem>();

		public static Boolean HasCritical => Log.Any(item => item.Alert == SysLogAlert.Critical);

		public static Boolean HasWarning => Log.Any(item => item.Alert == SysLogAlert.Warning);

		/// <summary>
		/// Builds the tables of grammarText. Returns the bytes of the compiled grammar, or null
		/// when the build failed; the reasons are in Log either way.
		/// </summary>
		public static Byte[] Compile(String grammarText) {
			lock (buildLock) {
				Log.Clear();
				try {
					GrammarDefinition definition = GrammarReader.Read(grammarText);
					Byte[] tables = Build(definition);
					if (tables != null) {
						Log.Add(new SysLogItem(SysLogAlert.Success, SysLogSection.System, "Grammar compiled", tables.Length + " bytes of tables."));
					}
					return tables;
				} catch (GrammarException ex) {
					Log.Add(new SysLogItem(SysLogAlert.Critical, SysLogSection.Grammar, ex.Message, "Line " + ex.Line));
					return null;
				}
			}
		}

		private static void Critical(SysLogSection section, String title, String description) {
			Log.Add(new SysLogItem(SysLogAlert.Critical, section, title, description));
		}

		private static void Warning(SysLogSection section, String title, String description) {
			Log.Add(new SysLogItem(SysLogAlert.Warning, section, title, description));
		}

		private static Boolean ParseBoolean(GrammarParameter parameter) {
			String value = parameter.ValueText.Trim();
			if (String.Equals(value, "True", StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
			if (String.Equals(value, "False", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			throw new GrammarException("Parameter \"" + parameter.Name + "\" must be True or False.", parameter.Line);
		}

		private static SymbolKind KindOfName(String name) {
			if (String.Equals(name, "Whitespace", StringComparison.OrdinalIgnoreCase)) {
				return SymbolKind.Noise;
			}
			if (String.Equals(name, "Comment Line", StringComparison.OrdinalIgnoreCase)) {
				return SymbolKind.CommentLine;
			}
			if (String.Equals(name, "Comment Start", StringComparison.OrdinalIgnoreCase)) {
				return SymbolKind.CommentStart;
			}
			if (String.Equals(name, "Comment End", StringComparison.OrdinalIgnoreCase)) {
				return SymbolKind.CommentEnd;
			}
			return SymbolKind.Terminal;
		}

		private static Byte[] Build(GrammarDefinition definition) {
			// Parameters.
			Dictionary<String, String> parameters = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase) {
				{ "Name", "" }, { "Version", "" }, { "Author", "" }, { "About", "" }
			};
			Boolean caseSensitive = false;
			Boolean autoWhitespace = true;
			GrammarParameter startParameter = null;
			HashSet<String> seenParameters = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
			foreach (GrammarParameter parameter in definition.Parameters) {
				if (!seenParameters.Add(parameter.Name)) {
					Warning(SysLogSection.Grammar, "Parameter set twice", "\"" + parameter.Name + "\" is set again on line " + parameter.Line + "; the last value is used.");
				}
				switch (parameter.Name.ToLowerInvariant()) {
					case "name":
					case "version":
					case "author":
					case "about":
						parameters[parameter.Name] = parameter.ValueText;
						break;
					case "case sensitive":
						caseSensitive = ParseBoolean(parameter);
						break;
					case "auto whitespace":
						autoWhitespace = ParseBoolean(parameter);
						break;
					case "start symbol":
						startParameter = parameter;
						break;
					default:
						Log.Add(new SysLogItem(SysLogAlert.Detail, SysLogSection.Grammar, "Parameter not used", "\"" + parameter.Name + "\" (line " + parameter.Line + ") has no effect on the tables."));
						break;
				}
			}

			SetResolver sets = new SetResolver(definition.Sets, caseSensitive);
			foreach (SetDefinition set in definition.Sets) {
				sets.Resolve(new GrammarToken(GrammarTokenKind.SetName, set.Name, set.Line, 1));
			}

			// Terminals defined by expressions.
			Dictionary<String, BuildSymbol> terminals = new Dictionary<String, BuildSymbol>(StringComparer.OrdinalIgnoreCase);
			List<BuildSymbol> allSymbols = new List<BuildSymbol>();
			foreach (TerminalDefinition terminal in definition.Terminals) {
				if (String.Equals(terminal.Name, "EOF", StringComparison.OrdinalIgnoreCase) || String.Equals(terminal.Name, "Error", StringComparison.OrdinalIgnoreCase)) {
					Critical(SysLogSection.Grammar, "Reserved terminal name", "'" + terminal.Name + "' (line " + terminal.Line + ") is a reserved symbol.");
					continue;
				}
				if (terminals.ContainsKey(terminal.Name)) {
					Critical(SysLogSection.Grammar, "Terminal defined twice", "'" + terminal.Name + "' is defined again on line " + terminal.Line + ".");
					continue;
				}
				BuildSymbol symbol = new BuildSymbol(terminal.Name, KindOfName(terminal.Name), terminal.Line);
				symbol.Expression = terminal.Expression;
				symbol.IsLiteral = terminal.Expression.IsLiteral(sets.Resolve);
				terminals.Add(terminal.Name, symbol);
				allSymbols.Add(symbol);
			}

			// Rules; terminals they use without a definition stand for their own text.
			Dictionary<String, BuildSymbol> nonterminals = new Dictionary<String, BuildSymbol>(StringComparer.OrdinalIgnoreCase);
			HashSet<BuildSymbol> defined = new HashSet<BuildSymbol>();
			HashSet<BuildSymbol> usedInRules = new HashSet<BuildSymbol>();
			List<BuildRule> rules = new List<BuildRule>();
			HashSet<String> ruleKeys = new HashSet<String>(StringComparer.Ordinal);
			Func<String, Int32, BuildSymbol> nonterminal = (name, line) => {
				BuildSymbol symbol;
				if (!nonterminals.TryGetValue(name, out symbol)) {
					symbol = new BuildSymbol(name, SymbolKind.Nonterminal, line);
					nonterminals.Add(name, symbol);
					allSymbols.Add(symbol);
				}
				return symbol;
			};
			foreach (ProductionDefinition production in definition.Productions) {
				BuildSymbol head = nonterminal(production.Head, production.Line);
				defined.Add(head);
				List<BuildSymbol> body = new List<BuildSymbol>();
				foreach (GrammarToken token in production.Symbols) {
					BuildSymbol symbol;
					if (token.Kind == GrammarTokenKind.Nonterminal) {
						symbol = nonterminal(token.Text, token.Line);
					} else if (!terminals.TryGetValue(token.Text, out symbol)) {
						if (token.Text.Length == 0) {
							throw new GrammarException("Empty terminal in a rule.", token.Line);
						}
						symbol = new BuildSymbol(token.Text, SymbolKind.Terminal, token.Line) {
							Expression = RegexNode.ForText(token.Text),
							IsLiteral = true,
							Implicit = true
						};
						terminals.Add(token.Text, symbol);
						allSymbols.Add(symbol);
					}
					if (symbol.Kind != SymbolKind.Terminal && symbol.Kind != SymbolKind.Nonterminal) {
						Critical(SysLogSection.Grammar, "Special terminal in a rule", symbol + " cannot be used in a rule (line " + token.Line + ").");
					}
					usedInRules.Add(symbol);
					body.Add(symbol);
				}
				String key = head.Name.ToLowerInvariant() + "::=" + String.Join(" ", body.Select(symbol => (symbol.IsTerminal ? "t:" : "n:") + symbol.Name.ToLowerInvariant()));
				if (!ruleKeys.Add(key)) {
					Warning(SysLogSection.Grammar, "Duplicate rule", "The rule on line " + production.Line + " repeats an earlier one and is dropped.");
					continue;
				}
				rules.Add(new BuildRule(rules.Count, head, body, production.Line));
			}

			// Whitespace is skipped between tokens unless the grammar says otherwise.
			if (!allSymbols.Any(symbol => symbol.Kind == SymbolKind.Noise) && autoWhitespace) {
				BuildSymbol whitespace = new BuildSymbol("Whitespace", SymbolKind.Noise, 0);
				whitespace.Expression = RegexNode.ForChildren(RegexNodeKind.Plus, new[] { RegexNode.ForSet(new GrammarToken(GrammarTokenKind.SetName, "Whitespace", 0, 0)) });
				allSymbols.Add(whitespace);
			}
			Boolean hasStart = allSymbols.Any(symbol => symbol.Kind == SymbolKind.CommentStart);
			Boolean hasEnd = allSymbols.Any(symbol => symbol.Kind == SymbolKind.CommentEnd);
			if (hasStart != hasEnd) {
				Critical(SysLogSection.Grammar, "Block comment incomplete", "\"Comment Start\" and \"Comment End\" must be defined together.");
			}

			// Start symbol and the checks that need every rule.
			BuildSymbol start = null;
			if (startParameter == null) {
				Critical(SysLogSection.Grammar, "Start symbol missing", "The \"Start Symbol\" parameter is not set.");
			} else {
				GrammarToken value = startParameter.Values[0];
				if (value.Kind != GrammarTokenKind.Nonterminal || !nonterminals.TryGetValue(value.Text, out start) || !defined.Contains(start)) {
					Critical(SysLogSection.Grammar, "Start symbol not defined", "\"Start Symbol\" = " + value + " (line " + startParameter.Line + ") is not a nonterminal with rules.");
					start = null;
				}
			}
			foreach (BuildSymbol symbol in nonterminals.Values) {
				if (!defined.Contains(symbol)) {
					Critical(SysLogSection.Grammar, "Undefined nonterminal", symbol + " is used (line " + symbol.Line + ") but has no rules.");
				}
			}
			if (start != null) {
				ReportUnreachable(start, rules, nonterminals.Values);
			}
			ReportUnproductive(rules, defined);
			foreach (BuildSymbol symbol in allSymbols) {
				if (symbol.Kind == SymbolKind.Terminal && !usedInRules.Contains(symbol)) {
					Warning(SysLogSection.Grammar, "Unused terminal", "Terminal " + symbol + " (line " + symbol.Line + ") is not used in any rule.");
				}
			}
			if (HasCritical) {
				return null;
			}

			// Symbol table: EOF and Error, then the terminals, then the nonterminals, by name.
			List<BuildSymbol> table = new List<BuildSymbol> {
				new BuildSymbol("EOF", SymbolKind.End, 0),
				new BuildSymbol("Error", SymbolKind.Error, 0)
			};
			table.AddRange(allSymbols.Where(symbol => symbol.IsTerminal).OrderBy(symbol => symbol.Name, StringComparer.OrdinalIgnoreCase).ThenBy(symbol => symbol.Name, StringComparer.Ordinal));
			table.AddRange(allSymbols.Where(symbol => !symbol.IsTerminal).OrderBy(symbol => symbol.Name, StringComparer.OrdinalIgnoreCase).ThenBy(symbol => symbol.Name, StringComparer.Ordinal));
			for (Int32 i = 0; i < table.Count; i++) {
				table[i].Index = i;
			}

			DfaBuilder dfa = new DfaBuilder(sets, Log);
			Boolean dfaOk = dfa.Build(table.Where(symbol => symbol.IsTerminal && symbol.Kind != SymbolKind.End && symbol.Kind != SymbolKind.Error).ToList());
			LalrBuilder lalr = new LalrBuilder(table, Log);
			Boolean lalrOk = lalr.Build(rules, start, table[0]);
			if (!dfaOk || !lalrOk || HasCritical) {
				return null;
			}
			Log.Add(new SysLogItem(SysLogAlert.Detail, SysLogSection.System, "Tables", table.Count + " symbols, " + rules.Count + " rules, " + dfa.CharSets.Count + " character sets, " + dfa.States.Count + " DFA states, " + lalr.States.Count + " LALR states."));
			return CgtOutput.Write(parameters, caseSensitive, start, table, rules, dfa.CharSets, dfa.States, lalr.States);
		}

		private static void ReportUnreachable(BuildSymbol start, List<BuildRule> rules, IEnumerable<BuildSymbol> nonterminals) {
			HashSet<BuildSymbol> reached = new HashSet<BuildSymbol> { start };
			Boolean changed = true;
			while (changed) {
				changed = false;
				foreach (BuildRule rule in rules) {
					if (!reached.Contains(rule.Head)) {
						continue;
					}
					foreach (BuildSymbol symbol in rule.Symbols) {
						if (!symbol.IsTerminal && reached.Add(symbol)) {
							changed = true;
						}
					}
				}
			}
			foreach (BuildSymbol symbol in nonterminals) {
				if (!reached.Contains(symbol)) {
					Warning(SysLogSection.Grammar, "Unreachable nonterminal", symbol + " (line " + symbol.Line + ") cannot be reached from the start symbol.");
				}
			}
		}

		private static void ReportUnproductive(List<BuildRule> rules, HashSet<BuildSymbol> defined) {
			HashSet<BuildSymbol> productive = new HashSet<BuildSymbol>();
			Boolean changed = true;
			while (changed) {
				changed = false;
				foreach (BuildRule rule in rules) {
					if (!productive.Contains(rule.Head) && rule.Symbols.All(symbol => symbol.IsTerminal || productive.Contains(symbol))) {
						productive.Add(rule.Head);
						changed = true;
					}
				}
			}
			foreach (BuildSymbol symbol in defined) {
				if (!productive.Contains(symbol)) {
					Warning(SysLogSection.Grammar, "Nonterminal derives no text", symbol + " (line " + symbol.Line + ") has no rule that ends in terminals only.");
				}
			}
		}
	}
}

using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Binds a grammar to the classes deriving from T in T's assembly: classes marked
	/// [Terminal] build the terminals, constructors marked [Rule] build the nonterminals. A rule
	/// of one symbol with no constructor passes its child on, and [assembly: RuleTrim] does the
	/// same for longer rules. A terminal without a class falls back to T itself when T can be
	/// built.
	/// </summary>
	public class SemanticTypeActions<T> where T : SemanticToken {
		private readonly CompiledGrammar grammar;
		private readonly List<String> problems = new List<String>();
		private SemanticTerminalFactory[] terminalFactories;
		private SemanticRuleFactory[] ruleFactories;
		private SemanticTerminalFactory fallbackFactory;
		private volatile Boolean initialized;

		public SemanticTypeActions(CompiledGrammar grammar) {
			if (grammar == null) {
				throw new ArgumentNullException(nameof(grammar));
			}
			this.grammar = grammar;
		}

		public CompiledGrammar Grammar => grammar;

		/// <summary>
		/// Binds the classes (once). With checkBindings set, any problem found raises an
		/// InvalidOperationException that lists them all.
		/// </summary>
		public void Initialize(Boolean checkBindings) {
			EnsureBound();
			if (checkBindings && problems.Count > 0) {
				StringBuilder sb = new StringBuilder();
				sb.Append("The semantic actions of ").Append(typeof(T).Name).Append(" do not match grammar '").Append(grammar.Name).Append("' (").Append(problems.Count).Append(" problems):");
				foreach (String problem in problems) {
					sb.AppendLine().Append("  ").Append(problem);
				}
				throw new InvalidOperationException(sb.ToString());
			}
		}

		private void EnsureBound() {
			if (initialized) {
				return;
			}
			lock (problems) {
				if (!initialized) {
					Bind();
					initialized = true;
				}
			}
		}

		private void Bind() {
			terminalFactories = new SemanticTerminalFactory[grammar.Symbols.Count];
			ruleFactories = new SemanticRuleFactory[grammar.Rules.Count];
			fallbackFactory = SemanticTerminalFactory.Create(typeof(T));
			Dictionary<String, Rule> rulesByKey = new Dictionary<String, Rule>(StringComparer.Ordinal);
			foreach (Rule rule in grammar.Rules) {
				String key = RuleKey(rule.RuleSymbol, rule.Symbols);
				if (!rulesByKey.ContainsKey(key)) {
					rulesByKey.Add(key, rule);
				}
			}
			foreach (Type type in GetTokenTypes()) {
				BindTerminals(type);
				BindRules(type, rulesByKey);
			}
			BindTrims(rulesByKey);
			foreach (Rule rule in grammar.Rules) {
				if (ruleFactories[rule.Index] != null) {
					continue;
				}
				if (rule.SymbolCount == 1) {
					ruleFactories[rule.Index] = SemanticRuleFactory.ForTrim(rule, 0);
				} else {
					problems.Add("Rule '" + rule.Definition + "' has no [Rule] constructor.");
				}
			}
			if (fallbackFactory == null) {
				foreach (Symbol symbol in grammar.Symbols) {
					Boolean built = symbol.Kind == SymbolKind.Terminal || symbol.Kind == SymbolKind.End || symbol.Kind == SymbolKind.Error;
					if (built && terminalFactories[symbol.Index] == null) {
						problems.Add("Terminal " + symbol + " has no [Terminal] class.");
					}
				}
			}
		}

		private static String RuleKey(Symbol head, IEnumerable<Symbol> symbols) {
			StringBuilder sb = new StringBuilder();
			sb.Append(head.Index).Append(':');
			foreach (Symbol symbol in symbols) {
				sb.Append(symbol.Index).Append(',');
			}
			return sb.ToString();
		}

		/// <summary>
		/// The classes that can stand for T, in a fixed order so double bindings are reported
		/// the same way every time.
		/// </summary>
		private static IEnumerable<Type> GetTokenTypes() {
			Type[] types;
			try {
				types = typeof(T).Assembly.GetTypes();
			} catch (ReflectionTypeLoadException ex) {
				types = ex.Types.Where(type => type != null).ToArray();
			}
			return types.Where(type => typeof(T).IsAssignableFrom(type)).OrderBy(type => type.FullName, StringComparer.Ordinal);
		}

		private Symbol FindTerminal(String name) {
			foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase }) {
				foreach (Symbol symbol in grammar.Symbols) {
					if (symbol.Kind != SymbolKind.Nonterminal && String.Equals(symbol.ToString(), name, comparison)) {
						return symbol;
					}
				}
			}
			return null;
		}

		private void BindTerminals(Type type) {
			foreach (TerminalAttribute attribute in type.GetCustomAttributes(typeof(TerminalAttribute), false).Cast<TerminalAttribute>().OrderBy(a => a.SymbolName, StringComparer.Ordinal)) {
				Symbol symbol = FindTerminal(attribute.SymbolName);
				if (symbol == null) {
					problems.Add("Terminal '" + attribute.SymbolName + "' of " + type.FullName + " is not in the grammar.");
					continue;
				}
				SemanticTerminalFactory existing = terminalFactories[symbol.Index];
				if (existing != null) {
					problems.Add("Terminal " + symbol + " is bound to both " + existing.TokenType.FullName + " and " + type.FullName + ".");
					continue;
				}
				SemanticTerminalFactory factory = SemanticTerminalFactory.Create(type);
				if (factory == null) {
					problems.Add("Terminal class " + type.FullName + " has no constructor taking the token text or no arguments.");
					continue;
				}
				terminalFactories[symbol.Index] = factory;
			}
		}

		private Boolean ResolveRule(String declarationText, String owner, Dictionary<String, Rule> rulesByKey, out Rule rule, out RuleDeclaration declaration) {
			rule = null;
			String error;
			if (!RuleDeclarationParser.TryParse(declarationText, out declaration, out error)) {
				problems.Add(error + " (" + owner + ")");
				return false;
			}
			Symbol head = declaration.Head.Resolve(grammar);
			if (head == null) {
				problems.Add("Rule '" + declaration + "' of " + owner + ": nonterminal " + declaration.Head + " is not in the grammar.");
				return false;
			}
			List<Symbol> symbols = new List<Symbol>();
			foreach (SymbolReference reference in declaration.Symbols) {
				Symbol symbol = reference.Resolve(grammar);
				if (symbol == null) {
					problems.Add("Rule '" + declaration + "' of " + owner + ": symbol " + reference + " is not in the grammar.");
					return false;
				}
				symbols.Add(symbol);
			}
			if (!rulesByKey.TryGetValue(RuleKey(head, symbols), out rule)) {
				problems.Add("Rule '" + declaration + "' of " + owner + " is not a rule of the grammar.");
				return false;
			}
			return true;
		}

		private void BindRules(Type type, Dictionary<String, Rule> rulesByKey) {
			ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (ConstructorInfo constructor in constructors.OrderBy(c => c.ToString(), StringComparer.Ordinal)) {
				foreach (RuleAttribute attribute in constructor.GetCustomAttributes(typeof(RuleAttribute), false).Cast<RuleAttribute>().OrderBy(a => a.Declaration, StringComparer.Ordinal)) {
					String owner = type.FullName + "(" + String.Join(", ", constructor.GetParameters().Select(p => p.ParameterType.Name)) + ")";
					Rule rule;
					RuleDeclaration declaration;
					if (!ResolveRule(attribute.Declaration, owner, rulesByKey, out rule, out declaration)) {
						continue;
					}
					if (type.IsAbstract) {
						problems.Add("Rule '" + rule.Definition + "' is put on abstract class " + type.FullName + ".");
						continue;
					}
					SemanticRuleFactory existing = ruleFactories[rule.Index];
					if (existing != null) {
						problems.Add("Rule '" + rule.Definition + "' is bound to both " + existing.Constructor.DeclaringType.FullName + " and " + owner + ".");
						continue;
					}
					Int32[] positions = declaration.GetArgumentPositions();
					if (constructor.GetParameters().Length < positions.Length) {
						problems.Add("Rule '" + rule.Definition + "' passes " + positions.Length + " symbols but " + owner + " takes " + constructor.GetParameters().Length + ".");
						continue;
					}
					ruleFactories[rule.Index] = SemanticRuleFactory.ForConstructor(rule, constructor, positions);
				}
			}
		}

		private void BindTrims(Dictionary<String, Rule> rulesByKey) {
			IEnumerable<RuleTrimAttribute> trims = typeof(T).Assembly.GetCustomAttributes(typeof(RuleTrimAttribute), false).Cast<RuleTrimAttribute>();
			foreach (RuleTrimAttribute trim in trims.OrderBy(a => a.Declaration, StringComparer.Ordinal).ThenBy(a => a.TrimSymbol, StringComparer.Ordinal)) {
				if (trim.SemanticTokenType != null && !trim.SemanticTokenType.IsAssignableFrom(typeof(T))) {
					continue;
				}
				String owner = "RuleTrim";
				Rule rule;
				RuleDeclaration declaration;
				if (!ResolveRule(trim.Declaration, owner, rulesByKey, out rule, out declaration)) {
					continue;
				}
				if (ruleFactories[rule.Index] != null) {
					continue;
				}
				RuleDeclaration trimDeclaration;
				String error;
				Symbol trimSymbol = null;
				if (RuleDeclarationParser.TryParse("<RuleTrim> ::= " + trim.TrimSymbol, out trimDeclaration, out error) && trimDeclaration.Symbols.Count == 1) {
					trimSymbol = trimDeclaration.Symbols[0].Resolve(grammar);
				}
				Int32 position = trimSymbol != null ? rule.Symbols.IndexOf(trimSymbol) : -1;
				if (position < 0) {
					problems.Add("RuleTrim of '" + rule.Definition + "': symbol " + trim.TrimSymbol + " is not part of the rule.");
					continue;
				}
				ruleFactories[rule.Index] = SemanticRuleFactory.ForTrim(rule, position);
			}
		}

		/// <summary>
		/// Builds the token of a terminal. Symbols without a class of their own use T itself or,
		/// failing that, the class of the error symbol, so an error can always be reported.
		/// </summary>
		internal T CreateTerminal(Symbol symbol, LineInfo position) {
			EnsureBound();
			SemanticTerminalFactory factory = terminalFactories[symbol.Index] ?? fallbackFactory ?? terminalFactories[grammar.ErrorSymbol.Index];
			if (factory == null) {
				throw new InvalidOperationException("Terminal " + symbol + " has no [Terminal] class.");
			}
			T token = (T)factory.Create(position.Text);
			token.InitializeToken(symbol, position);
			return token;
		}

		internal T CreateReduction(Rule rule, IList<T> children, LineInfo emptyPosition, out Boolean eliminated) {
			EnsureBound();
			SemanticRuleFactory factory = ruleFactories[rule.Index];
			if (factory == null) {
				throw new InvalidOperationException("Rule '" + rule.Definition + "' has no [Rule] constructor.");
			}
			Object created = factory.Create(children, out eliminated);
			if (eliminated) {
				return (T)created;
			}
			T token = (T)created;
			token.InitializeToken(rule.RuleSymbol, children.Count > 0 ? children[0].Position : emptyPosition);
			return token;
		}
	}
}

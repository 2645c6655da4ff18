using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// The tables of a grammar compiled to GOLD's CGT format ("GOLD Parser Tables/v1.0"):
	/// parameters, symbols, character sets, rules, the lexer DFA and the LALR parse table.
	/// </summary>
	public sealed class CompiledGrammar {
		/// <summary>
		/// Header string that opens every compiled grammar file of the supported version.
		/// </summary>
		public const String CgtHeader = "GOLD Parser Tables/v1.0";

		private Symbol[] symbols = new Symbol[0];
		private CharSet[] charSets = new CharSet[0];
		private Rule[] rules = new Rule[0];
		private DfaState[] dfaStates = new DfaState[0];
		private LalrState[] lalrStates = new LalrState[0];
		private Int32 startSymbolIndex;
		private Int32 dfaInitialIndex;
		private Int32 lalrInitialIndex;

		private CompiledGrammar() {
			Name = String.Empty;
			Version = String.Empty;
			Author = String.Empty;
			About = String.Empty;
		}

		public CgtVersion FileVersion { get; private set; }

		public String Name { get; private set; }

		public String Version { get; private set; }

		public String Author { get; private set; }

		public String About { get; private set; }

		public Boolean CaseSensitive { get; private set; }

		public ReadOnlyCollection<Symbol> Symbols => Array.AsReadOnly(symbols);

		public ReadOnlyCollection<Rule> Rules => Array.AsReadOnly(rules);

		public DfaState DfaInitialState => dfaStates[dfaInitialIndex];

		public LalrState InitialLalrState => lalrStates[lalrInitialIndex];

		/// <summary>
		/// The end-of-input symbol, which the tokenizer returns once the text is consumed.
		/// </summary>
		public Symbol EndSymbol { get; private set; }

		/// <summary>
		/// The symbol of tokens made from characters no terminal accepts.
		/// </summary>
		public Symbol ErrorSymbol { get; private set; }

		private Boolean[] commentEndReach;

		/// <summary>
		/// For each DFA state, whether a state accepting a comment end can still be reached from
		/// it. The tokenizer uses it to give up early while it looks for the end of a block
		/// comment.
		/// </summary>
		internal Boolean[] CommentEndReach {
			get {
				Boolean[] reach = commentEndReach;
				if (reach == null) {
					reach = new Boolean[dfaStates.Length];
					foreach (DfaState state in dfaStates) {
						reach[state.Index] = state.AcceptSymbol != null && state.AcceptSymbol.Kind == SymbolKind.CommentEnd;
					}
					Boolean changed = true;
					while (changed) {
						changed = false;
						foreach (DfaState state in dfaStates) {
							if (reach[state.Index]) {
								continue;
							}
							foreach (DfaEdge edge in state.Edges) {
								if (reach[edge.Target.Index]) {
									reach[state.Index] = true;
									changed = true;
									break;
								}
							}
						}
					}
					commentEndReach = reach;
				}
				return reach;
			}
		}

		public Rule GetRule(Int32 index) {
			return rules[index];
		}

		public LalrState GetLalrState(Int32 index) {
			return lalrStates[index];
		}

		/// <summary>
		/// Loads the grammar from a resource embedded in the assembly of type. The name is taken
		/// as the full resource name first and then relative to the type's namespace.
		/// </summary>
		public static CompiledGrammar Load(Type type, String resourceName) {
			if (type == null) {
				throw new ArgumentNullException(nameof(type));
			}
			if (resourceName == null) {
				throw new ArgumentNullException(nameof(resourceName));
			}
			Assembly assembly = type.Assembly;
			Stream stream = assembly.GetManifestResourceStream(resourceName) ?? assembly.GetManifestResourceStream(type, resourceName);
			if (stream == null) {
				throw new InvalidOperationException("The compiled grammar resource '" + resourceName + "' was not found in assembly '" + assembly.GetName().Name + "'.");
			}
			using (stream) {
				return Load(stream);
			}
		}

		/// <summary>
		/// Reads the tables from stream. Malformed data raises InvalidOperationException with the
		/// reason.
		/// </summary>
		public static CompiledGrammar Load(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException(nameof(stream));
			}
			CompiledGrammar grammar = new CompiledGrammar();
			try {
				grammar.Read(new CgtReader(stream));
			} catch (Exception ex) when (!(ex is InvalidOperationException) && !(ex is OutOfMemoryException)) {
				throw new InvalidOperationException("The compiled grammar tables are not valid: " + ex.Message, ex);
			}
			return grammar;
		}

		private void Read(CgtReader reader) {
			String header = reader.ReadHeader();
			if (header == CgtHeader) {
				FileVersion = CgtVersion.V1_0;
			} else {
				throw new InvalidOperationException("Unsupported compiled grammar format '" + header + "'; expected '" + CgtHeader + "'.");
			}
			List<Int32[]> rawRules = new List<Int32[]>();
			List<Object[]> rawDfa = new List<Object[]>();
			List<Int32[]> rawLalr = new List<Int32[]>();
			List<KeyValuePair<Int32, List<Char>>> rawSets = new List<KeyValuePair<Int32, List<Char>>>();
			Boolean countsRead = false;
			while (reader.NextRecord()) {
				CgtRecordType type = (CgtRecordType)reader.ReadByteEntry();
				switch (type) {
					case CgtRecordType.Parameters:
						Name = reader.ReadStringEntry();
						Version = reader.ReadStringEntry();
						Author = reader.ReadStringEntry();
						About = reader.ReadStringEntry();
						CaseSensitive = reader.ReadBooleanEntry();
						startSymbolIndex = reader.ReadIntegerEntry();
						break;
					case CgtRecordType.TableCounts:
						symbols = new Symbol[reader.ReadIntegerEntry()];
						charSets = new CharSet[reader.ReadIntegerEntry()];
						rules = new Rule[reader.ReadIntegerEntry()];
						dfaStates = new DfaState[reader.ReadIntegerEntry()];
						lalrStates = new LalrState[reader.ReadIntegerEntry()];
						countsRead = true;
						break;
					case CgtRecordType.Initial:
						dfaInitialIndex = reader.ReadIntegerEntry();
						lalrInitialIndex = reader.ReadIntegerEntry();
						break;
					case CgtRecordType.Symbols: {
						RequireCounts(countsRead);
						Int32 index = reader.ReadIntegerEntry();
						String name = reader.ReadStringEntry();
						SymbolKind kind = (SymbolKind)reader.ReadIntegerEntry();
						symbols[index] = new Symbol(index, name, kind);
						break;
					}
					case CgtRecordType.Charsets: {
						RequireCounts(countsRead);
						Int32 index = reader.ReadIntegerEntry();
						rawSets.Add(new KeyValuePair<Int32, List<Char>>(index, new List<Char>(reader.ReadStringEntry())));
						break;
					}
					case CgtRecordType.PackedCharsets: {
						// Ranges form: index, plane, range count, reserved, then start/end pairs.
						RequireCounts(countsRead);
						Int32 index = reader.ReadIntegerEntry();
						reader.ReadIntegerEntry();
						Int32 count = reader.ReadIntegerEntry();
						reader.ReadEmptyEntry();
						List<Char> chars = new List<Char>();
						for (Int32 i = 0; i < count; i++) {
							Int32 start = reader.ReadIntegerEntry();
							Int32 end = reader.ReadIntegerEntry();
							for (Int32 ch = start; ch <= end; ch++) {
								chars.Add((Char)ch);
							}
						}
						rawSets.Add(new KeyValuePair<Int32, List<Char>>(index, chars));
						break;
					}
					case CgtRecordType.Rules: {
						RequireCounts(countsRead);
						List<Int32> raw = new List<Int32>();
						raw.Add(reader.ReadIntegerEntry());
						raw.Add(reader.ReadIntegerEntry());
						reader.ReadEmptyEntry();
						while (reader.EntriesLeft > 0) {
							raw.Add(reader.ReadIntegerEntry());
						}
						rawRules.Add(raw.ToArray());
						break;
					}
					case CgtRecordType.DfaStates: {
						RequireCounts(countsRead);
						Int32 index = reader.ReadIntegerEntry();
						Boolean accepts = reader.ReadBooleanEntry();
						Int32 acceptIndex = reader.ReadIntegerEntry();
						reader.ReadEmptyEntry();
						List<Int32> edges = new List<Int32>();
						while (reader.EntriesLeft > 0) {
							edges.Add(reader.ReadIntegerEntry());
							edges.Add(reader.ReadIntegerEntry());
							reader.ReadEmptyEntry();
						}
						rawDfa.Add(new Object[] { index, accepts ? acceptIndex : -1, edges.ToArray() });
						break;
					}
					case CgtRecordType.LRStates: {
						RequireCounts(countsRead);
						List<Int32> raw = new List<Int32>();
						raw.Add(reader.ReadIntegerEntry());
						reader.ReadEmptyEntry();
						while (reader.EntriesLeft > 0) {
							raw.Add(reader.ReadIntegerEntry());
							raw.Add(reader.ReadIntegerEntry());
							raw.Add(reader.ReadIntegerEntry());
							reader.ReadEmptyEntry();
						}
						rawLalr.Add(raw.ToArray());
						break;
					}
					case CgtRecordType.Comment:
						// Comment records carry nothing the parser needs.
						break;
					default:
						throw new InvalidDataException("Unknown record type '" + (Char)type + "'.");
				}
			}
			RequireCounts(countsRead);
			Link(rawSets, rawRules, rawDfa, rawLalr);
		}

		private static void RequireCounts(Boolean countsRead) {
			if (!countsRead) {
				throw new InvalidDataException("Table counts record missing before the tables.");
			}
		}

		/// <summary>
		/// Builds the objects once every record is read, so records may come in any order after
		/// the table counts.
		/// </summary>
		private void Link(List<KeyValuePair<Int32, List<Char>>> rawSets, List<Int32[]> rawRules, List<Object[]> rawDfa, List<Int32[]> rawLalr) {
			for (Int32 i = 0; i < symbols.Length; i++) {
				if (symbols[i] == null) {
					throw new InvalidDataException("Symbol " + i + " is missing.");
				}
				if (symbols[i].Kind == SymbolKind.End && EndSymbol == null) {
					EndSymbol = symbols[i];
				}
				if (symbols[i].Kind == SymbolKind.Error && ErrorSymbol == null) {
					ErrorSymbol = symbols[i];
				}
			}
			if (EndSymbol == null) {
				throw new InvalidDataException("The grammar has no end symbol.");
			}
			if (ErrorSymbol == null) {
				throw new InvalidDataException("The grammar has no error symbol.");
			}
			foreach (KeyValuePair<Int32, List<Char>> set in rawSets) {
				charSets[set.Key] = new CharSet(set.Key, set.Value);
			}
			foreach (Int32[] raw in rawRules) {
				Symbol[] body = new Symbol[raw.Length - 2];
				for (Int32 i = 0; i < body.Length; i++) {
					body[i] = symbols[raw[i + 2]];
				}
				rules[raw[0]] = new Rule(raw[0], symbols[raw[1]], body);
			}
			foreach (Object[] raw in rawDfa) {
				Int32 index = (Int32)raw[0];
				Int32 accept = (Int32)raw[1];
				dfaStates[index] = new DfaState(index, accept >= 0 ? symbols[accept] : null);
			}
			foreach (Object[] raw in rawDfa) {
				DfaState state = dfaStates[(Int32)raw[0]];
				Int32[] edges = (Int32[])raw[2];
				for (Int32 i = 0; i < edges.Length; i += 2) {
					state.AddEdge(new DfaEdge(charSets[edges[i]], dfaStates[edges[i + 1]]));
				}
				state.Seal();
			}
			foreach (Int32[] raw in rawLalr) {
				LalrState state = new LalrState(raw[0]);
				for (Int32 i = 1; i < raw.Length; i += 3) {
					state.AddAction(new LalrAction(symbols[raw[i]], (LalrActionType)raw[i + 1], raw[i + 2]));
				}
				lalrStates[raw[0]] = state;
			}
			CheckComplete(charSets, "Character set");
			CheckComplete(rules, "Rule");
			CheckComplete(dfaStates, "DFA state");
			CheckComplete(lalrStates, "LALR state");
			if (startSymbolIndex >= symbols.Length || dfaInitialIndex >= dfaStates.Length || lalrInitialIndex >= lalrStates.Length) {
				throw new InvalidDataException("Start symbol or initial state out of range.");
			}
		}

		private static void CheckComplete<TItem>(TItem[] items, String what) where TItem : class {
			for (Int32 i = 0; i < items.Length; i++) {
				if (items[i] == null) {
					throw new InvalidDataException(what + " " + i + " is missing.");
				}
			}
		}

		public override String ToString() {
			return Name + (String.IsNullOrEmpty(Version) ? "" : " " + Version);
		}
	}
}

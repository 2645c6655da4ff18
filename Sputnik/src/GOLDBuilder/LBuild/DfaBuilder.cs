using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GOLDBuilder.LBuild {
	/// <summary>
	/// Builds the lexer DFA: every terminal's expression becomes an NFA (Thompson's
	/// construction) joined under one start state, and subset construction turns it into a DFA
	/// whose edges are labelled with character sets, one edge per target state. When a DFA
	/// state accepts several terminals, a terminal defined by literal text only wins over
	/// terminals defined with sets or repetition; any other overlap is a conflict.
	/// </summary>
	public sealed class DfaBuilder {
		private sealed class NfaEdge {
			public NfaEdge(CharRanges set, Int32 target) {
				Set = set;
				Target = target;
			}

			public CharRanges Set { get; }

			public Int32 Target { get; }
		}

		private sealed class NfaState {
			public readonly List<NfaEdge> Edges = new List<NfaEdge>();
			public readonly List<Int32> Empty = new List<Int32>();
			public BuildSymbol Accept;
		}

		/// <summary>
		/// A state of the finished DFA.
		/// </summary>
		public sealed class State {
			public State(Int32 index) {
				Index = index;
			}

			public Int32 Index { get; }

			public BuildSymbol Accept { get; set; }

			/// <summary>
			/// Pairs of character set index and target state index, in the order written.
			/// </summary>
			public List<KeyValuePair<Int32, Int32>> Edges { get; } = new List<KeyValuePair<Int32, Int32>>();
		}

		private readonly SetResolver sets;
		private readonly List<SysLogItem> log;
		private readonly List<NfaState> nfa = new List<NfaState>();
		private readonly List<State> states = new List<State>();
		private readonly List<CharRanges> charSets = new List<CharRanges>();
		private readonly Dictionary<String, Int32> charSetIndex = new Dictionary<String, Int32>(StringComparer.Ordinal);
		// Sets of terminals already reported as conflicting, so each clash is logged once.
		private readonly HashSet<String> conflictsLogged = new HashSet<String>(StringComparer.Ordinal);

		public DfaBuilder(SetResolver sets, List<SysLogItem> log) {
			this.sets = sets;
			this.log = log;
		}

		public List<State> States => states;

		public List<CharRanges> CharSets => charSets;

		private Int32 NewState() {
			nfa.Add(new NfaState());
			return nfa.Count - 1;
		}

		private void AddEmpty(Int32 from, Int32 to) {
			nfa[from].Empty.Add(to);
		}

		/// <summary>
		/// Adds the NFA of node after state start and returns its end state. Every construct gets
		/// fresh states, so no state is shared between two expressions.
		/// </summary>
		private Int32 AddNode(RegexNode node, Int32 start) {
			switch (node.Kind) {
				case RegexNodeKind.Set: {
					Int32 end = NewState();
					CharRanges set = sets.ResolveForMatch(node.Token);
					if (set.IsEmpty) {
						throw new GrammarException("Set " + node.Token + " has no characters.", node.Token.Line);
					}
					nfa[start].Edges.Add(new NfaEdge(set, end));
					return end;
				}
				case RegexNodeKind.Text: {
					Int32 current = start;
					foreach (Char ch in node.Text) {
						Int32 next = NewState();
						nfa[current].Edges.Add(new NfaEdge(sets.ForLiteralChar(ch), next));
						current = next;
					}
					return current;
				}
				case RegexNodeKind.Sequence: {
					Int32 current = start;
					foreach (RegexNode child in node.Children) {
						current = AddNode(child, current);
					}
					return current;
				}
				case RegexNodeKind.Alternation: {
					Int32 end = NewState();
					foreach (RegexNode child in node.Children) {
						Int32 entry = NewState();
						AddEmpty(start, entry);
						AddEmpty(AddNode(child, entry), end);
					}
					return end;
				}
				case RegexNodeKind.Star: {
					Int32 loop = NewState();
					Int32 end = NewState();
					AddEmpty(start, loop);
					AddEmpty(AddNode(node.Children[0], loop), loop);
					AddEmpty(loop, end);
					return end;
				}
				case RegexNodeKind.Plus: {
					Int32 loop = NewState();
					Int32 end = NewState();
					AddEmpty(start, loop);
					Int32 last = AddNode(node.Children[0], loop);
					AddEmpty(last, loop);
					AddEmpty(last, end);
					return end;
				}
				default: {
					Int32 entry = NewState();
					Int32 end = NewState();
					AddEmpty(start, entry);
					AddEmpty(AddNode(node.Children[0], entry), end);
					AddEmpty(start, end);
					return end;
				}
			}
		}

		private Int32[] Closure(IEnumerable<Int32> seed) {
			HashSet<Int32> seen = new HashSet<Int32>();
			Stack<Int32> work = new Stack<Int32>();
			foreach (Int32 s in seed) {
				if (seen.Add(s)) {
					work.Push(s);
				}
			}
			while (work.Count > 0) {
				foreach (Int32 next in nfa[work.Pop()].Empty) {
					if (seen.Add(next)) {
						work.Push(next);
					}
				}
			}
			Int32[] result = seen.ToArray();
			Array.Sort(result);
			return result;
		}

		private static String Key(Int32[] set) {
			StringBuilder sb = new StringBuilder();
			foreach (Int32 s in set) {
				sb.Append(s).Append(',');
			}
			return sb.ToString();
		}

		private Int32 GetCharSet(CharRanges set) {
			String key = set.Key;
			Int32 index;
			if (!charSetIndex.TryGetValue(key, out index)) {
				index = charSets.Count;
				charSets.Add(set);
				charSetIndex.Add(key, index);
			}
			return index;
		}

		/// <summary>
		/// Builds the DFA for terminals (in symbol table order). Returns false when a conflict or
		/// an empty-matching terminal was logged as critical.
		/// </summary>
		public Boolean Build(IList<BuildSymbol> terminals) {
			Boolean ok = true;
			Int32 root = NewState();
			foreach (BuildSymbol terminal in terminals) {
				Int32 entry = NewState();
				AddEmpty(root, entry);
				Int32 end = AddNode(terminal.Expression, entry);
				nfa[end].Accept = terminal;
				if (Array.IndexOf(Closure(new[] { entry }), end) >= 0) {
					log.Add(new SysLogItem(SysLogAlert.Critical, SysLogSection.DFA, "Terminal matches empty text", "Terminal " + terminal + " (line " + terminal.Line + ") can match an empty text."));
					ok = false;
				}
			}
			if (!ok) {
				return false;
			}
			List<Int32[]> members = new List<Int32[]>();
			List<String> examples = new List<String>();
			Dictionary<String, Int32> byKey = new Dictionary<String, Int32>(StringComparer.Ordinal);
			Int32[] first = Closure(new[] { root });
			members.Add(first);
			examples.Add(String.Empty);
			byKey.Add(Key(first), 0);
			states.Add(new State(0));
			for (Int32 current = 0; current < states.Count; current++) {
				Int32[] set = members[current];
				if (!ResolveAccept(states[current], set, examples[current])) {
					ok = false;
				}
				// Split the characters on all edge bounds; within one piece every edge either
				// takes all characters or none.
				List<NfaEdge> edges = new List<NfaEdge>();
				foreach (Int32 s in set) {
					edges.AddRange(nfa[s].Edges);
				}
				SortedSet<Int32> points = new SortedSet<Int32>();
				foreach (NfaEdge edge in edges) {
					for (Int32 r = 0; r < edge.Set.RangeCount; r++) {
						points.Add(edge.Set.RangeStart(r));
						points.Add(edge.Set.RangeEnd(r) + 1);
					}
				}
				Int32[] bounds = points.ToArray();
				// Target DFA state for each group of pieces, in order of the lowest character.
				List<Int32> targetOrder = new List<Int32>();
				Dictionary<Int32, List<KeyValuePair<Int32, Int32>>> targetPieces = new Dictionary<Int32, List<KeyValuePair<Int32, Int32>>>();
				Dictionary<String, Int32> movesSeen = new Dictionary<String, Int32>(StringComparer.Ordinal);
				for (Int32 i = 0; i + 1 < bounds.Length; i++) {
					Int32 low = bounds[i];
					Int32 high = bounds[i + 1] - 1;
					SortedSet<Int32> move = new SortedSet<Int32>();
					foreach (NfaEdge edge in edges) {
						if (edge.Set.Contains(low)) {
							move.Add(edge.Target);
						}
					}
					if (move.Count == 0) {
						continue;
					}
					String moveKey = Key(move.ToArray());
					Int32 target;
					if (!movesSeen.TryGetValue(moveKey, out target)) {
						Int32[] closure = Closure(move);
						String key = Key(closure);
						if (!byKey.TryGetValue(key, out target)) {
							target = states.Count;
							byKey.Add(key, target);
							members.Add(closure);
							examples.Add(examples[current] + (Char)low);
							states.Add(new State(target));
						}
						movesSeen.Add(moveKey, target);
					}
					if (!targetPieces.ContainsKey(target)) {
						targetOrder.Add(target);
						targetPieces.Add(target, new List<KeyValuePair<Int32, Int32>>());
					}
					targetPieces[target].Add(new KeyValuePair<Int32, Int32>(low, high));
				}
				foreach (Int32 target in targetOrder) {
					CharRanges union = CharRanges.Empty;
					foreach (KeyValuePair<Int32, Int32> piece in targetPieces[target]) {
						union = union.Union(CharRanges.FromRange(piece.Key, piece.Value));
					}
					states[current].Edges.Add(new KeyValuePair<Int32, Int32>(GetCharSet(union), target));
				}
			}
			return ok;
		}

		private Boolean ResolveAccept(State state, Int32[] set, String example) {
			List<BuildSymbol> accepted = new List<BuildSymbol>();
			foreach (Int32 s in set) {
				BuildSymbol symbol = nfa[s].Accept;
				if (symbol != null && !accepted.Contains(symbol)) {
					accepted.Add(symbol);
				}
			}
			if (accepted.Count == 0) {
				return true;
			}
			if (accepted.Count == 1) {
				state.Accept = accepted[0];
				return true;
			}
			List<BuildSymbol> fixedOnes = accepted.Where(symbol => symbol.IsLiteral).ToList();
			if (fixedOnes.Count == 1) {
				state.Accept = fixedOnes[0];
				return true;
			}
			state.Accept = accepted.OrderBy(symbol => symbol.Index).First();
			if (!conflictsLogged.Add(String.Join(",", accepted.Select(symbol => symbol.Index).OrderBy(index => index)))) {
				return false;
			}
			log.Add(new SysLogItem(SysLogAlert.Critical, SysLogSection.DFA, "Lexical conflict", "The text '" + Printable(example) + "' is accepted by " + String.Join(", ", accepted.OrderBy(symbol => symbol.Index).Select(symbol => symbol.ToString() + " (line " + symbol.Line + ")")) + "; only a terminal defined by literal text alone can win over terminals defined with sets or repetition."));
			return false;
		}

		private static String Printable(String text) {
			StringBuilder sb = new StringBuilder();
			foreach (Char ch in text) {
				if (ch < 32 || ch == 127) {
					sb.Append("{#").Append((Int32)ch).Append('}');
				} else {
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}
	}
}

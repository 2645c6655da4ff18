using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GOLDBuilder.LBuild {
	/// <summary>
	/// Builds the LALR(1) parse table: the LR(0) item sets first, then their lookaheads by
	/// spontaneous generation and propagation (closing each kernel item with a stand-in
	/// lookahead). A shift-reduce conflict is resolved as shift and logged as a warning; a
	/// reduce-reduce conflict is critical.
	/// </summary>
	public sealed class LalrBuilder {
		/// <summary>
		/// A state of the finished table with its actions in symbol order.
		/// </summary>
		public sealed class State {
			public State(Int32 index) {
				Index = index;
			}

			public Int32 Index { get; }

			public List<Action> Actions { get; } = new List<Action>();
		}

		public sealed class Action {
			public Action(Int32 symbol, LalrActionType type, Int32 target) {
				Symbol = symbol;
				Type = type;
				Target = target;
			}

			public Int32 Symbol { get; }

			public LalrActionType Type { get; }

			public Int32 Target { get; }
		}

		private sealed class ItemSet {
			public Int32[] Kernel;
			public BitSet[] Lookaheads;
			public readonly SortedDictionary<Int32, Int32> Gotos = new SortedDictionary<Int32, Int32>();
		}

		private readonly IList<BuildSymbol> symbols;
		private readonly List<SysLogItem> log;
		private readonly Int32 symbolCount;
		// The stand-in lookahead used while finding how lookaheads propagate.
		private readonly Int32 propagateMark;
		private Int32[] ruleHead;
		private Int32[][] ruleBody;
		private Int32[] itemBase;
		private Int32[] itemRule;
		private Int32[] itemDot;
		private List<Int32>[] rulesOf;
		private Boolean[] nullable;
		private BitSet[] first;
		private BitSet[] restFirst;
		private Boolean[] restNullable;
		private readonly List<ItemSet> sets = new List<ItemSet>();
		private readonly List<State> states = new List<State>();

		public LalrBuilder(IList<BuildSymbol> symbols, List<SysLogItem> log) {
			this.symbols = symbols;
			this.log = log;
			symbolCount = symbols.Count;
			propagateMark = symbolCount;
		}

		public List<State> States => states;

		private Boolean IsTerminal(Int32 symbol) {
			return symbols[symbol].Kind != SymbolKind.Nonterminal;
		}

		/// <summary>
		/// Builds the table for rules with start as the start symbol and end as the end-of-input
		/// terminal. Returns false when a reduce-reduce conflict was logged.
		/// </summary>
		public Boolean Build(IList<BuildRule> rules, BuildSymbol start, BuildSymbol end) {
			PrepareRules(rules, start);
			ComputeFirst();
			BuildItemSets();
			ComputeLookaheads(end.Index);
			return BuildActions(rules, end.Index);
		}

		private void PrepareRules(IList<BuildRule> rules, BuildSymbol start) {
			// The added rule S' ::= <Start> is the last one; it is never written to the tables.
			Int32 count = rules.Count + 1;
			ruleHead = new Int32[count];
			ruleBody = new Int32[count][];
			itemBase = new Int32[count];
			rulesOf = new List<Int32>[symbolCount];
			for (Int32 s = 0; s < symbolCount; s++) {
				rulesOf[s] = new List<Int32>();
			}
			for (Int32 r = 0; r < rules.Count; r++) {
				ruleHead[r] = rules[r].Head.Index;
				ruleBody[r] = rules[r].Symbols.Select(symbol => symbol.Index).ToArray();
				rulesOf[ruleHead[r]].Add(r);
			}
			ruleHead[rules.Count] = -1;
			ruleBody[rules.Count] = new[] { start.Index };
			Int32 items = 0;
			for (Int32 r = 0; r < count; r++) {
				itemBase[r] = items;
				items += ruleBody[r].Length + 1;
			}
			itemRule = new Int32[items];
			itemDot = new Int32[items];
			for (Int32 r = 0; r < count; r++) {
				for (Int32 d = 0; d <= ruleBody[r].Length; d++) {
					itemRule[itemBase[r] + d] = r;
					itemDot[itemBase[r] + d] = d;
				}
			}
		}

		private Int32 NextSymbol(Int32 item) {
			Int32[] body = ruleBody[itemRule[item]];
			Int32 dot = itemDot[item];
			return dot < body.Length ? body[dot] : -1;
		}

		private void ComputeFirst() {
			nullable = new Boolean[symbolCount];
			first = new BitSet[symbolCount];
			for (Int32 s = 0; s < symbolCount; s++) {
				first[s] = new BitSet(symbolCount + 1);
				if (IsTerminal(s)) {
					first[s].Add(s);
				}
			}
			Boolean changed = true;
			while (changed) {
				changed = false;
				for (Int32 r = 0; r < ruleBody.Length; r++) {
					Int32 head = ruleHead[r];
					if (head < 0) {
						continue;
					}
					Boolean allNullable = true;
					foreach (Int32 s in ruleBody[r]) {
						changed |= first[head].UnionWith(first[s]);
						if (!nullable[s]) {
							allNullable = false;
							break;
						}
					}
					if (allNullable && !nullable[head]) {
						nullable[head] = true;
						changed = true;
					}
				}
			}
			// FIRST of what follows the symbol after the dot, for every item.
			restFirst = new BitSet[itemRule.Length];
			restNullable = new Boolean[itemRule.Length];
			for (Int32 item = 0; item < itemRule.Length; item++) {
				Int32[] body = ruleBody[itemRule[item]];
				BitSet set = new BitSet(symbolCount + 1);
				Boolean allNullable = true;
				for (Int32 i = itemDot[item] + 1; i < body.Length; i++) {
					set.UnionWith(first[body[i]]);
					if (!nullable[body[i]]) {
						allNullable = false;
						break;
					}
				}
				restFirst[item] = set;
				restNullable[item] = allNullable;
			}
		}

		private List<Int32> Closure0(Int32[] kernel) {
			List<Int32> items = new List<Int32>(kernel);
			HashSet<Int32> seen = new HashSet<Int32>(kernel);
			for (Int32 i = 0; i < items.Count; i++) {
				Int32 next = NextSymbol(items[i]);
				if (next >= 0 && !IsTerminal(next)) {
					foreach (Int32 r in rulesOf[next]) {
						if (seen.Add(itemBase[r])) {
							items.Add(itemBase[r]);
						}
					}
				}
			}
			return items;
		}

		private static String Key(Int32[] kernel) {
			StringBuilder sb = new StringBuilder();
			foreach (Int32 item in kernel) {
				sb.Append(item).Append(',');
			}
			return sb.ToString();
		}

		private void BuildItemSets() {
			Dictionary<String, Int32> byKernel = new Dictionary<String, Int32>(StringComparer.Ordinal);
			Int32[] startKernel = { itemBase[ruleBody.Length - 1] };
			sets.Add(new ItemSet { Kernel = startKernel });
			byKernel.Add(Key(startKernel), 0);
			for (Int32 current = 0; current < sets.Count; current++) {
				SortedDictionary<Int32, List<Int32>> moves = new SortedDictionary<Int32, List<Int32>>();
				foreach (Int32 item in Closure0(sets[current].Kernel)) {
					Int32 next = NextSymbol(item);
					if (next < 0) {
						continue;
					}
					List<Int32> kernel;
					if (!moves.TryGetValue(next, out kernel)) {
						kernel = new List<Int32>();
						moves.Add(next, kernel);
					}
					kernel.Add(item + 1);
				}
				foreach (KeyValuePair<Int32, List<Int32>> move in moves) {
					Int32[] kernel = move.Value.Distinct().OrderBy(item => item).ToArray();
					String key = Key(kernel);
					Int32 target;
					if (!byKernel.TryGetValue(key, out target)) {
						target = sets.Count;
						sets.Add(new ItemSet { Kernel = kernel });
						byKernel.Add(key, target);
					}
					sets[current].Gotos.Add(move.Key, target);
				}
			}
			foreach (ItemSet set in sets) {
				set.Lookaheads = new BitSet[set.Kernel.Length];
				for (Int32 i = 0; i < set.Kernel.Length; i++) {
					set.Lookaheads[i] = new BitSet(symbolCount + 1);
				}
			}
		}

		/// <summary>
		/// LR(1) closure of seed items with their lookahead sets; returns every item with its
		/// lookaheads.
		/// </summary>
		private Dictionary<Int32, BitSet> Closure1(IList<KeyValuePair<Int32, BitSet>> seeds, out List<Int32> order) {
			Dictionary<Int32, BitSet> result = new Dictionary<Int32, BitSet>();
			order = new List<Int32>();
			Queue<Int32> work = new Queue<Int32>();
			foreach (KeyValuePair<Int32, BitSet> seed in seeds) {
				BitSet existing;
				if (result.TryGetValue(seed.Key, out existing)) {
					existing.UnionWith(seed.Value);
				} else {
					result.Add(seed.Key, seed.Value.Clone());
					order.Add(seed.Key);
				}
				work.Enqueue(seed.Key);
			}
			HashSet<Int32> queued = new HashSet<Int32>(work);
			while (work.Count > 0) {
				Int32 item = work.Dequeue();
				queued.Remove(item);
				Int32 next = NextSymbol(item);
				if (next < 0 || IsTerminal(next)) {
					continue;
				}
				BitSet lookahead = restFirst[item].Clone();
				if (restNullable[item]) {
					lookahead.UnionWith(result[item]);
				}
				foreach (Int32 r in rulesOf[next]) {
					Int32 start = itemBase[r];
					BitSet existing;
					Boolean changed;
					if (result.TryGetValue(start, out existing)) {
						changed = existing.UnionWith(lookahead);
					} else {
						result.Add(start, lookahead.Clone());
						order.Add(start);
						changed = true;
					}
					if (changed && queued.Add(start)) {
						work.Enqueue(start);
					}
				}
			}
			return result;
		}

		private void ComputeLookaheads(Int32 end) {
			// Links from (set, kernel position) to the kernel items its lookaheads flow to.
			List<KeyValuePair<Int32, Int32>>[][] links = new List<KeyValuePair<Int32, Int32>>[sets.Count][];
			for (Int32 s = 0; s < sets.Count; s++) {
				ItemSet set = sets[s];
				links[s] = new List<KeyValuePair<Int32, Int32>>[set.Kernel.Length];
				for (Int32 k = 0; k < set.Kernel.Length; k++) {
					links[s][k] = new List<KeyValuePair<Int32, Int32>>();
					BitSet mark = new BitSet(symbolCount + 1);
					mark.Add(propagateMark);
					List<Int32> order;
					Dictionary<Int32, BitSet> closure = Closure1(new[] { new KeyValuePair<Int32, BitSet>(set.Kernel[k], mark) }, out order);
					foreach (Int32 item in order) {
						Int32 next = NextSymbol(item);
						if (next < 0) {
							continue;
						}
						Int32 target = set.Gotos[next];
						Int32 position = Array.BinarySearch(sets[target].Kernel, item + 1);
						BitSet lookahead = closure[item];
						foreach (Int32 symbol in lookahead.Members) {
							if (symbol == propagateMark) {
								links[s][k].Add(new KeyValuePair<Int32, Int32>(target, position));
							} else {
								sets[target].Lookaheads[position].Add(symbol);
							}
						}
					}
				}
			}
			sets[0].Lookaheads[0].Add(end);
			Boolean changed = true;
			while (changed) {
				changed = false;
				for (Int32 s = 0; s < sets.Count; s++) {
					for (Int32 k = 0; k < sets[s].Kernel.Length; k++) {
						foreach (KeyValuePair<Int32, Int32> link in links[s][k]) {
							changed |= sets[link.Key].Lookaheads[link.Value].UnionWith(sets[s].Lookaheads[k]);
						}
					}
				}
			}
		}

		private String RuleText(IList<BuildRule> rules, Int32 r) {
			return r < rules.Count ? rules[r].ToString() : "<S'> ::= " + symbols[ruleBody[r][0]];
		}

		private Boolean BuildActions(IList<BuildRule> rules, Int32 end) {
			Boolean ok = true;
			Int32 augmented = ruleBody.Length - 1;
			for (Int32 s = 0; s < sets.Count; s++) {
				ItemSet set = sets[s];
				List<KeyValuePair<Int32, BitSet>> seeds = new List<KeyValuePair<Int32, BitSet>>();
				for (Int32 k = 0; k < set.Kernel.Length; k++) {
					seeds.Add(new KeyValuePair<Int32, BitSet>(set.Kernel[k], set.Lookaheads[k]));
				}
				List<Int32> order;
				Dictionary<Int32, BitSet> closure = Closure1(seeds, out order);
				// Reductions per lookahead terminal, lowest rule first.
				SortedDictionary<Int32, List<Int32>> reductions = new SortedDictionary<Int32, List<Int32>>();
				foreach (Int32 item in order.OrderBy(item => item)) {
					if (NextSymbol(item) >= 0) {
						continue;
					}
					foreach (Int32 symbol in closure[item].Members) {
						if (symbol == propagateMark) {
							continue;
						}
						List<Int32> list;
						if (!reductions.TryGetValue(symbol, out list)) {
							list = new List<Int32>();
							reductions.Add(symbol, list);
						}
						if (!list.Contains(itemRule[item])) {
							list.Add(itemRule[item]);
						}
					}
				}
				State state = new State(s);
				for (Int32 symbol = 0; symbol < symbolCount; symbol++) {
					Int32 target;
					Boolean shifts = set.Gotos.TryGetValue(symbol, out target);
					List<Int32> reduce;
					reductions.TryGetValue(symbol, out reduce);
					if (!IsTerminal(symbol)) {
						if (shifts) {
							state.Actions.Add(new Action(symbol, LalrActionType.Goto, target));
						}
						continue;
					}
					if (reduce != null && reduce.Count > 1) {
						log.Add(new SysLogItem(SysLogAlert.Critical, SysLogSection.LALR, "Reduce-Reduce Conflict", "State " + s + " on " + symbols[symbol] + " can reduce " + String.Join(" or ", reduce.Select(r => "'" + RuleText(rules, r) + "'")) + "."));
						ok = false;
					}
					if (shifts) {
						if (reduce != null) {
							log.Add(new SysLogItem(SysLogAlert.Warning, SysLogSection.LALR, "Shift-Reduce Conflict", "State " + s + " on " + symbols[symbol] + ": shift chosen over reducing '" + RuleText(rules, reduce[0]) + "'."));
						}
						state.Actions.Add(new Action(symbol, LalrActionType.Shift, target));
					} else if (reduce != null) {
						Int32 rule = reduce[0];
						if (rule == augmented) {
							state.Actions.Add(new Action(symbol, LalrActionType.Accept, 0));
						} else {
							state.Actions.Add(new Action(symbol, LalrActionType.Reduce, rule));
						}
					}
				}
				states.Add(state);
			}
			return ok;
		}
	}
}

using GOLDBuilder.LClasses;
using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;
using System.IO;

namespace GOLDBuilder.LBuild {
	/// <summary>
	/// Writes the built tables in the compiled grammar format ("GOLD Parser Tables/v1.0"):
	/// parameters, table counts, initial states, then the symbols, character sets, rules, DFA
	/// states and LALR states, each in index order.
	/// </summary>
	public static class CgtOutput {
		public static Byte[] Write(IDictionary<String, String> parameters, Boolean caseSensitive, BuildSymbol start, IList<BuildSymbol> symbols, IList<BuildRule> rules, IList<CharRanges> charSets, IList<DfaBuilder.State> dfa, IList<LalrBuilder.State> lalr) {
			using (MemoryStream stream = new MemoryStream()) {
				CgtWriter writer = new CgtWriter(stream);
				writer.WriteHeader(CompiledGrammar.CgtHeader);
				writer.BeginRecord(CgtRecordType.Parameters, 7);
				writer.WriteString(parameters["Name"]);
				writer.WriteString(parameters["Version"]);
				writer.WriteString(parameters["Author"]);
				writer.WriteString(parameters["About"]);
				writer.WriteBoolean(caseSensitive);
				writer.WriteInteger(start.Index);
				writer.BeginRecord(CgtRecordType.TableCounts, 6);
				writer.WriteInteger(symbols.Count);
				writer.WriteInteger(charSets.Count);
				writer.WriteInteger(rules.Count);
				writer.WriteInteger(dfa.Count);
				writer.WriteInteger(lalr.Count);
				writer.BeginRecord(CgtRecordType.Initial, 3);
				writer.WriteInteger(0);
				writer.WriteInteger(0);
				foreach (BuildSymbol symbol in symbols) {
					writer.BeginRecord(CgtRecordType.Symbols, 4);
					writer.WriteInteger(symbol.Index);
					writer.WriteString(symbol.Name);
					writer.WriteInteger((Int32)symbol.Kind);
				}
				for (Int32 i = 0; i < charSets.Count; i++) {
					writer.BeginRecord(CgtRecordType.Charsets, 3);
					writer.WriteInteger(i);
					writer.WriteString(charSets[i].ToCharString());
				}
				foreach (BuildRule rule in rules) {
					writer.BeginRecord(CgtRecordType.Rules, 4 + rule.Symbols.Count);
					writer.WriteInteger(rule.Index);
					writer.WriteInteger(rule.Head.Index);
					writer.WriteEmpty();
					foreach (BuildSymbol symbol in rule.Symbols) {
						writer.WriteInteger(symbol.Index);
					}
				}
				foreach (DfaBuilder.State state in dfa) {
					writer.BeginRecord(CgtRecordType.DfaStates, 5 + 3 * state.Edges.Count);
					writer.WriteInteger(state.Index);
					writer.WriteBoolean(state.Accept != null);
					writer.WriteInteger(state.Accept != null ? state.Accept.Index : 0);
					writer.WriteEmpty();
					foreach (KeyValuePair<Int32, Int32> edge in state.Edges) {
						writer.WriteInteger(edge.Key);
						writer.WriteInteger(edge.Value);
						writer.WriteEmpty();
					}
				}
				foreach (LalrBuilder.State state in lalr) {
					writer.BeginRecord(CgtRecordType.LRStates, 3 + 4 * state.Actions.Count);
					writer.WriteInteger(state.Index);
					writer.WriteEmpty();
					foreach (LalrBuilder.Action action in state.Actions) {
						writer.WriteInteger(action.Symbol);
						writer.WriteInteger((Int32)action.Type);
						writer.WriteInteger(action.Target);
						writer.WriteEmpty();
					}
				}
				writer.Flush();
				return stream.ToArray();
			}
		}
	}
}

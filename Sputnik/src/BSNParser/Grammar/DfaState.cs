using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A state of the lexer DFA. AcceptSymbol is the terminal recognised when the scan stops
	/// here, or null.
	/// </summary>
	public sealed class DfaState {
		private readonly Int32 index;
		private readonly List<DfaEdge> edges = new List<DfaEdge>();
		// Targets for the ASCII range, filled once the edges are known, because nearly all source
		// text is ASCII and scanning every edge for each character is the slow path.
		private DfaState[] asciiTargets;

		internal DfaState(Int32 index, Symbol acceptSymbol) {
			this.index = index;
			AcceptSymbol = acceptSymbol;
		}

		public Int32 Index => index;

		public Symbol AcceptSymbol { get; }

		public ReadOnlyCollection<DfaEdge> Edges => edges.AsReadOnly();

		internal void AddEdge(DfaEdge edge) {
			edges.Add(edge);
			asciiTargets = null;
		}

		/// <summary>
		/// Fills the ASCII lookup table; called after the last edge is added.
		/// </summary>
		internal void Seal() {
			DfaState[] targets = new DfaState[128];
			for (Int32 ch = 0; ch < 128; ch++) {
				targets[ch] = FindTarget((Char)ch);
			}
			asciiTargets = targets;
		}

		/// <summary>
		/// The state reached on ch, or null when no edge accepts it.
		/// </summary>
		public DfaState GetTarget(Char ch) {
			DfaState[] targets = asciiTargets;
			if (ch < 128 && targets != null) {
				return targets[ch];
			}
			return FindTarget(ch);
		}

		private DfaState FindTarget(Char ch) {
			foreach (DfaEdge edge in edges) {
				if (edge.CharSet.Contains(ch)) {
					return edge.Target;
				}
			}
			return null;
		}

		public override String ToString() {
			return "DFA " + index + (AcceptSymbol != null ? " accepts " + AcceptSymbol : "");
		}
	}
}

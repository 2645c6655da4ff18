namespace Sputnik.BSNParser.Grammar {
	/// <summary>
	/// A DFA transition: on any character of CharSet the tokenizer moves to Target.
	/// </summary>
	public sealed class DfaEdge {
		internal DfaEdge(CharSet charSet, DfaState target) {
			CharSet = charSet;
			Target = target;
		}

		public CharSet CharSet { get; }

		public DfaState Target { get; internal set; }
	}
}

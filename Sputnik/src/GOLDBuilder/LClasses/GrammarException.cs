using System;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A fault in the grammar text, with the line it was found on.
	/// </summary>
	public sealed class GrammarException : Exception {
		public GrammarException(String message, Int32 line) : base(message) {
			Line = line;
		}

		public Int32 Line { get; }
	}
}

using System;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Binds a terminal to the class it is put on: [Terminal("Identifier")], [Terminal("{")],
	/// [Terminal("(EOF)")]. The name is the terminal's name as the grammar defines it, or
	/// (Name) for the special symbols. The class is built through its constructor taking the
	/// token text as a string, or else its parameterless constructor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class TerminalAttribute : Attribute {
		public TerminalAttribute(String symbolName) {
			SymbolName = symbolName;
		}

		public String SymbolName { get; }
	}
}

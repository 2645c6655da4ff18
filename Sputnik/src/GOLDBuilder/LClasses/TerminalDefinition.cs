using System;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// Name = regular expression. Names of several words (Comment Line) are joined with one
	/// space.
	/// </summary>
	public sealed class TerminalDefinition {
		public TerminalDefinition(String name, RegexNode expression, Int32 line) {
			Name = name;
			Expression = expression;
			Line = line;
		}

		public String Name { get; }

		public RegexNode Expression { get; }

		public Int32 Line { get; }
	}
}

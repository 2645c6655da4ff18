using System;
using System.Collections.Generic;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// {Name} = item + item - item ... Items are {set names} or [set literals]; Subtract tells
	/// for each item whether it is taken away ('-') or added ('+', and the first item).
	/// </summary>
	public sealed class SetDefinition {
		public SetDefinition(String name, Int32 line) {
			Name = name;
			Line = line;
			Items = new List<GrammarToken>();
			Subtract = new List<Boolean>();
		}

		public String Name { get; }

		public Int32 Line { get; }

		public List<GrammarToken> Items { get; }

		public List<Boolean> Subtract { get; }
	}
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// "Name" = values. Alternatives written with '|' are kept in Values in order.
	/// </summary>
	public sealed class GrammarParameter {
		public GrammarParameter(String name, IEnumerable<GrammarToken> values, Int32 line) {
			Name = name;
			Values = new List<GrammarToken>(values);
			Line = line;
		}

		public String Name { get; }

		public List<GrammarToken> Values { get; }

		public Int32 Line { get; }

		/// <summary>
		/// The values' texts joined with single spaces.
		/// </summary>
		public String ValueText => String.Join(" ", Values.Select(v => v.Text));
	}
}

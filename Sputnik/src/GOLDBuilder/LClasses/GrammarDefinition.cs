using System.Collections.Generic;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// Everything a grammar text declares, in the order written.
	/// </summary>
	public sealed class GrammarDefinition {
		public List<GrammarParameter> Parameters { get; } = new List<GrammarParameter>();

		public List<SetDefinition> Sets { get; } = new List<SetDefinition>();

		public List<TerminalDefinition> Terminals { get; } = new List<TerminalDefinition>();

		public List<ProductionDefinition> Productions { get; } = new List<ProductionDefinition>();
	}
}

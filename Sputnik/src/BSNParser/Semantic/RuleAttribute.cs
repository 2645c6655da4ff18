using System;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Binds a grammar rule to the constructor it is put on:
	/// [Rule("&lt;Op Add&gt; ::= &lt;Op Add&gt; '+' &lt;Op Mult&gt;")]. The tokens of the rule's
	/// symbols are passed to the constructor in order, except the symbols written with a
	/// leading '~'. Parameters beyond those get their default value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = true, Inherited = false)]
	public sealed class RuleAttribute : Attribute {
		public RuleAttribute(String declaration) {
			Declaration = declaration;
		}

		public String Declaration { get; }
	}
}

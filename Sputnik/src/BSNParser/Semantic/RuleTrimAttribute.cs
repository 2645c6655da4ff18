using System;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Lets a rule without a constructor pass one of its symbols on unchanged, for example
	/// [assembly: RuleTrim("&lt;Value&gt; ::= '(' &lt;Expr&gt; ')'", "&lt;Expr&gt;")]. When
	/// SemanticTokenType is set, the trim applies only to parsers whose token type is that type
	/// or derives from it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
	public sealed class RuleTrimAttribute : Attribute {
		public RuleTrimAttribute(String declaration, String trimSymbol) {
			Declaration = declaration;
			TrimSymbol = trimSymbol;
		}

		public String Declaration { get; }

		/// <summary>
		/// The symbol whose token is passed on, written as in the declaration.
		/// </summary>
		public String TrimSymbol { get; }

		public Type SemanticTokenType { get; set; }
	}
}

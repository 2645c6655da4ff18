using GOLDBuilder.LEnums;
using System;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A token of the grammar text. Text is the content without brackets or quotes.
	/// </summary>
	public sealed class GrammarToken {
		public GrammarToken(GrammarTokenKind kind, String text, Int32 line, Int32 column) {
			Kind = kind;
			Text = text;
			Line = line;
			Column = column;
		}

		public GrammarTokenKind Kind { get; }

		public String Text { get; }

		public Int32 Line { get; }

		public Int32 Column { get; }

		public override String ToString() {
			switch (Kind) {
				case GrammarTokenKind.ParameterName:
					return "\"" + Text + "\"";
				case GrammarTokenKind.Nonterminal:
					return "<" + Text + ">";
				case GrammarTokenKind.SetName:
					return "{" + Text + "}";
				case GrammarTokenKind.SetLiteral:
					return "[" + Text + "]";
				case GrammarTokenKind.Literal:
					return "'" + Text + "'";
				case GrammarTokenKind.Newline:
					return "end of line";
				case GrammarTokenKind.End:
					return "end of grammar";
				default:
					return Text;
			}
		}
	}
}

using GOLDBuilder.LEnums;
using System;
using System.Collections.Generic;

namespace GOLDBuilder.LClasses {
	/// <summary>
	/// A node of a terminal's regular expression. Set nodes keep the set token until the sets are
	/// resolved; Text nodes hold the literal text.
	/// </summary>
	public sealed class RegexNode {
		public RegexNode(RegexNodeKind kind, GrammarToken token, String text, IEnumerable<RegexNode> children) {
			Kind = kind;
			Token = token;
			Text = text;
			Children = children != null ? new List<RegexNode>(children) : new List<RegexNode>();
		}

		public static RegexNode ForSet(GrammarToken token) {
			return new RegexNode(RegexNodeKind.Set, token, null, null);
		}

		public static RegexNode ForText(String text) {
			return new RegexNode(RegexNodeKind.Text, null, text, null);
		}

		public static RegexNode ForChildren(RegexNodeKind kind, IEnumerable<RegexNode> children) {
			return new RegexNode(kind, null, null, children);
		}

		public RegexNodeKind Kind { get; }

		public GrammarToken Token { get; }

		public String Text { get; }

		public List<RegexNode> Children { get; }

		/// <summary>
		/// Tells whether the expression is made of literal text only: texts, sets of a single
		/// character, sequences, alternatives and '?', but no set of several characters and no
		/// repetition. Such an expression matches a fixed, finite list of texts.
		/// </summary>
		public Boolean IsLiteral(Func<GrammarToken, CharRanges> resolveSet) {
			switch (Kind) {
				case RegexNodeKind.Text:
					return true;
				case RegexNodeKind.Set:
					return resolveSet(Token).Count == 1;
				case RegexNodeKind.Sequence:
				case RegexNodeKind.Alternation:
				case RegexNodeKind.Optional:
					foreach (RegexNode child in Children) {
						if (!child.IsLiteral(resolveSet)) {
							return false;
						}
					}
					return true;
				default:
					return false;
			}
		}

		public override String ToString() {
			switch (Kind) {
				case RegexNodeKind.Set:
					return Token.ToString();
				case RegexNodeKind.Text:
					return "'" + Text.Replace("'", "''") + "'";
				case RegexNodeKind.Sequence:
					return String.Join(" ", Children);
				case RegexNodeKind.Alternation:
					return String.Join(" | ", Children);
				case RegexNodeKind.Star:
					return "(" + Children[0] + ")*";
				case RegexNodeKind.Plus:
					return "(" + Children[0] + ")+";
				default:
					return "(" + Children[0] + ")?";
			}
		}
	}
}

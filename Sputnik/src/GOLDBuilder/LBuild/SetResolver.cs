using GOLDBuilder.LClasses;
using GOLDBuilder.LEnums;
using GOLDBuilder.LGrammar;
using System;
using System.Collections.Generic;

namespace GOLDBuilder.LBuild {
	/// <summary>
	/// Turns set tokens into characters: [literals] directly, {names} through the grammar's own
	/// set definitions (which may use each other in any order) or the predefined sets.
	/// Characters are folded to both cases when the grammar is not case sensitive.
	/// </summary>
	public sealed class SetResolver {
		private readonly Dictionary<String, SetDefinition> definitions = new Dictionary<String, SetDefinition>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<String, CharRanges> resolved = new Dictionary<String, CharRanges>(StringComparer.OrdinalIgnoreCase);
		private readonly HashSet<String> resolving = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
		private readonly Boolean caseSensitive;

		public SetResolver(IEnumerable<SetDefinition> sets, Boolean caseSensitive) {
			this.caseSensitive = caseSensitive;
			foreach (SetDefinition set in sets) {
				if (definitions.ContainsKey(set.Name)) {
					throw new GrammarException("Set {" + set.Name + "} is defined twice.", set.Line);
				}
				definitions.Add(set.Name, set);
			}
		}

		/// <summary>
		/// The characters of a set token (without case folding).
		/// </summary>
		public CharRanges Resolve(GrammarToken token) {
			CharRanges set;
			if (token.Kind == GrammarTokenKind.SetLiteral) {
				set = CharRanges.FromChars(token.Text);
			} else {
				set = ResolveName(token.Text, token.Line);
			}
			// Character 0 cannot be stored in the tables.
			return set.Difference(CharRanges.FromChar(0));
		}

		/// <summary>
		/// The characters a terminal's set token accepts: Resolve, folded to both cases when the
		/// grammar is not case sensitive.
		/// </summary>
		public CharRanges ResolveForMatch(GrammarToken token) {
			CharRanges set = Resolve(token);
			return caseSensitive ? set : set.FoldCase();
		}

		/// <summary>
		/// The characters that match ch in a literal text.
		/// </summary>
		public CharRanges ForLiteralChar(Char ch) {
			CharRanges set = CharRanges.FromChar(ch);
			return caseSensitive ? set : set.FoldCase();
		}

		private CharRanges ResolveName(String name, Int32 line) {
			CharRanges set;
			if (resolved.TryGetValue(name, out set)) {
				return set;
			}
			SetDefinition definition;
			if (definitions.TryGetValue(name, out definition)) {
				if (!resolving.Add(name)) {
					throw new GrammarException("Set {" + name + "} is defined in terms of itself.", definition.Line);
				}
				set = CharRanges.Empty;
				for (Int32 i = 0; i < definition.Items.Count; i++) {
					CharRanges item = Resolve(definition.Items[i]);
					set = definition.Subtract[i] ? set.Difference(item) : set.Union(item);
				}
				resolving.Remove(name);
				resolved[name] = set;
				return set;
			}
			set = PredefinedSets.Find(name);
			if (set == null) {
				throw new GrammarException("Set {" + name + "} is not defined.", line);
			}
			resolved[name] = set;
			return set;
		}
	}
}

using Sputnik.BSNParser.Grammar;
using Sputnik.BSNParser.Parser;
using System;
using System.Collections.Generic;
using System.IO;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Parses a text into T objects: terminals and reductions are built through the bound
	/// semantic actions. After ParseAll returns Accept, CurrentToken is the root object; after an
	/// error it is the token the error happened on, with its position.
	/// </summary>
	public class SemanticProcessor<T> : LalrProcessor<T> where T : SemanticToken {
		private readonly SemanticTypeActions<T> actions;

		public SemanticProcessor(TextReader reader, SemanticTypeActions<T> actions) : this(reader, actions, null) {
		}

		/// <summary>
		/// fileName is handed to every token position (LineInfo.FileName).
		/// </summary>
		public SemanticProcessor(TextReader reader, SemanticTypeActions<T> actions, String fileName) : base(CreateTokenizer(reader, actions, fileName)) {
			this.actions = actions;
		}

		private static ITokenizer<T> CreateTokenizer(TextReader reader, SemanticTypeActions<T> actions, String fileName) {
			if (reader == null) {
				throw new ArgumentNullException(nameof(reader));
			}
			if (actions == null) {
				throw new ArgumentNullException(nameof(actions));
			}
			actions.Initialize(false);
			return new SemanticTokenizer<T>(reader, actions, fileName);
		}

		protected override T CreateReduction(Rule rule, IList<T> children, out Boolean eliminated) {
			LineInfo emptyPosition = Lookahead != null ? Lookahead.Position : default(LineInfo);
			return actions.CreateReduction(rule, children, emptyPosition, out eliminated);
		}
	}
}

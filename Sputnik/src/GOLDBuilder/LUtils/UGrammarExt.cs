using GOLDBuilder.LBuild;
using System;

namespace GOLDBuilder.LUtils {
	/// <summary>
	/// Compiling grammar text from a string.
	/// </summary>
	public static class UGrammarExt {
		/// <summary>
		/// Compiles grammar text to compiled grammar tables. fail is set when the build logged a
		/// critical problem (the result is then null) and warning when it logged a warning; the
		/// entries are in Builder.Log.
		/// </summary>
		public static Byte[] CompileGrammar(this String grammar, ref Boolean fail, ref Boolean warning) {
			Byte[] tables = Builder.Compile(grammar);
			fail = tables == null || Builder.HasCritical;
			warning = Builder.HasWarning;
			return fail ? null : tables;
		}
	}
}

/*
 * Kinds of preprocessor token, ending with an end-of-file marker.
 */
namespace Sputnik.UParser.LPreprocessor.LEnums {
	public enum UTokenKind {
		Ident,
		Punct,
		Keyword,
		Str,
		Num,
		PpNum,
		Eof
	}
}

/*
 * Outcomes of handing one token to the parser, with normal and eliminated reductions kept apart.
 */
namespace Sputnik.BSNParser.Parser {
	internal enum TokenParseResult {
		Empty,
		Accept,
		Shift,
		ReduceNormal,
		ReduceEliminated,
		SyntaxError,
		InternalError
	}
}

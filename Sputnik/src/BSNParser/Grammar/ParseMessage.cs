/*
 * Names the results of a parse step; LexicalError is set to 5, so no member holds 4.
 */
namespace Sputnik.BSNParser.Grammar {
	public enum ParseMessage {
		None,
		TokenRead,
		Reduction,
		Accept,
		LexicalError = 5,
		SyntaxError,
		CommentError,
		InternalError,
		CommentBlockRead,
		CommentLineRead
	}
}

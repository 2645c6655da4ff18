using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace Sputnik.UParser.LPreprocessor.LEnums {
	/// <summary>
	/// Node kinds of the preprocessor expression tree. Gt and Ge have no members, so only Lt and Le
	/// exist.
	/// </summary>
	public enum UNodeKind {
		// expr
		NullExpr,
		Add, // +
		Sub, // -
		Mul, // *
		Div, // /
		Neg, // unary -

		Mod, // %
		BitAnd, // &
		BitOr, // |
		BitXor, // ^
		Shl, // <<
		Shr, // >>
		Eq, // ==
		Ne, // !=
		Lt, // <
		Le, // <=
		Assign, // =
		Cond, // ?:
		Comma, // ,
		Addr, // unary &
		DeRef, // unary *
		Not, // !
		BitNot, // ~
		LogAnd, // &&
		LogOr, // ||
		Do, // do
		Block, // { ... }
		FunCall, // Function call
		ExprStmt, // Expression statement
		StmtExpr, // Statement expression
		Var, // Variable
		VlaPtr, // VLA pointer
		Num, // Number
		Cast, // Cast expression '(float)'
		Cas, // Compare and swap
		Exch // Exchange
	}

	/// <summary>
	/// How a string literal was written in the source.
	/// </summary>
	public enum UStringKind {
		None,             // not a string literal.
		StringLiteral,    // "foo".
		StaticStringLiteral, // "foo"/__FILE__.
		QuotedSingle,     // 'foo'.
		QuotedDouble,     // "foo".
		QuotedArray,      // `foo`.
		QuotedHash        // <foo>.
	}
}

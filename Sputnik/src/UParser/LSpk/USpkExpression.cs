/*
 * Represents a parenthesised expression and forwards execution to the expression inside it. The
 * constructor runs Resolve on its argument, so nested parentheses collapse and Expr is not itself
 * a USpkExpression. Serialization nests the inner node's full ToBinary blob so the node's real
 * type is kept.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using System;
using System.Security.Cryptography;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
	public class USpkExpression : USpkComputable
	{
		public USpkComputable Expr;

		public USpkExpression()
		{
			Expr = null;
		}

		[Rule("<Value> ::= ~'(' <Expression> ~')'")]
		public USpkExpression(USpkComputable expr)
		{
			// For ((x)), the inner node already holds x, and Resolve on the outer argument returns
			// that x, so there is no extra wrapper layer.
			Expr = Resolve(expr);
		}
		#region SpkComputable
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.Generic;
		public USpkComputable Resolve(USpkComputable computable)
		{
			if(computable is USpkExpression)
			{
				return (computable as USpkExpression).Resolve();
			}

			return computable;
		}

		/// <summary>
		/// Recurses through any chain of USpkExpression wrappers and returns the first node that is
		/// not one.
		/// </summary>
		public USpkComputable Resolve()
		{
			if (Expr is USpkExpression)
			{
				return (Expr as USpkExpression).Resolve();
			}

			return Expr;
		}

		public override void Execute(UStack stack)
		{
			Expr.Execute(stack);
		}

		#endregion
		#region Serializable
		public override void Serialize(UByteBuffer stream)
		{
			stream.AppendPBinaryN(Expr.ToBinary());
		}
		public override void Unserialize(UByteBuffer stream)
		{
			// If the nested type name cannot be resolved, FromBinary returns null and Expr is left
			// null.
			Expr = FromBinary( stream.ReadPBinaryN());
		}

		#endregion
	}
}

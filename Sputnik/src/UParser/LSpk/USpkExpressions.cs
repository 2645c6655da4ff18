using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Security.Cryptography;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk
{
	public class USpkExpressions : USpkComputable
	{
		public USpkComputableList ComputableList;

		public USpkExpressions()
		{
			ComputableList = new USpkComputableList();
		}

		/// <summary>
		/// Right-recursive comma list; the head is placed in front of the tail to keep source
		/// order, e.g. a, b, c becomes [a, b, c].
		/// </summary>
		[Rule("<Expressions> ::= <Expression> ~',' <Expressions>")]
		public USpkExpressions(USpkComputable expr, USpkComputable expr2)
		{
			ComputableList = new USpkComputableList();
			if (expr2 is USpkExpressions)
			{
				USpkExpressions exprs = expr2 as USpkExpressions;

				// Takes over the tail's list instance, replacing the one just created.
				ComputableList = exprs.ComputableList;

				if (expr != null)
				{
					ComputableList.Insert(0, expr);
				}

				CarryScope(expr);
				return;
			}
			else
			{
				// A non-list tail is a single trailing expression and is placed before the head is
				// inserted, so the head ends up first.
				if (expr2 != null)
				{
					ComputableList.Insert(0, expr2);
				}

				if (expr != null)
				{
					ComputableList.Insert(0, expr);
				}

				CarryScope(expr);
				return;
			}
		}

		/// <summary>
		/// A scope written before the head variable covers the plain variables that follow it, so
		/// `global $a, $b;` (likewise `my`, `const`) declares both; a variable with a scope of its
		/// own ends the run (the tail was built first, so its runs are already carried).
		/// </summary>
		private void CarryScope(USpkComputable head)
		{
			if (!(head is USpkSvScope scoped) || !(scoped.Scope is USpkToken))
			{
				return;
			}

			for (int i = 1; i < ComputableList.Count && ComputableList[i] is USpkSvScope next && !(next.Scope is USpkToken); i++)
			{
				next.Scope = scoped.Scope;
				next.Init();
			}
		}
		#region SpkComputable
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.Generic;
		public override void Execute(UStack stack)
		{
			stack.Spk.Execute(stack, ComputableList);
		}
		#endregion
		#region Serializable
		public override void Serialize(UByteBuffer stream)
		{
			ComputableList.Serialize(stream);
		}

		public override void Unserialize(UByteBuffer stream)
		{
			ComputableList.Unserialize(stream);
		}
		#endregion
	}
}

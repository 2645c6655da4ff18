/*
 * Collects a run of declarations from a right-recursive grammar rule into one list-backed node.
 * The empty rule starts an empty list, and each later reduction puts its declaration in front.
 * Executing the node runs the list through the stack's executor, and serialization stores only the
 * list.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Security.Cryptography;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
	public class USpkDecls : USpkComputable
	{
		public USpkComputableList ComputableList;

		[Rule("<Decls> ::= <Decl> <Decls>")]
		public USpkDecls(USpkComputable decl, USpkDecls decls)
		{
			// The tail's list is reused by reference. For the input d1 d2, the empty rule gives
			// [], then d2 gives [d2], then d1 gives [d1, d2].
			ComputableList = decls != null ? decls.ComputableList : new USpkComputableList();

			// A null declaration adds nothing, so the list holds only real nodes.
			if (decl != null)
			{
				ComputableList.Insert(0, decl);
			}
		}

		[Rule("<Decls> ::=")]
		public USpkDecls()
		{
			ComputableList = new USpkComputableList();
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

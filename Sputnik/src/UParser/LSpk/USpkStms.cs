/*
 * Turns a comma-separated expression list ended by a semicolon into a statement node. Parse
 * flattens the expressions node into a new list of its elements, so each expression runs in turn
 * through the stack's executor. The type is reported as Stms, not Generic, and serialization
 * stores only the list.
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
	public class USpkStms : USpkComputable
	{
		public USpkComputableList ComputableList;

		public USpkStms()
		{
			ComputableList = new USpkComputableList();
		}

		[Rule("<Normal Stm> ::= <Expressions> ~';'")]
		public USpkStms(USpkComputable exprs)
		{
			// When exprs is a single expression rather than an expressions node, Parse gives a
			// one-element list; when it is null, Parse gives an empty one.
			ComputableList = USpkComputableList.Parse(exprs);
		}
		#region SpkComputable
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.Stms;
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

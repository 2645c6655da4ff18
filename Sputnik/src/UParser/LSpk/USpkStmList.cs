/*
 * Builds a statement sequence from a right-recursive grammar rule: the empty rule starts an empty
 * list, and each reduction puts its statement in front, so the statements end up in source order.
 * Executing the node hands the list to the stack's executor, and only the list is serialized.
 */
using System;
using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
	public class USpkStmList : USpkComputable
	{
		public USpkComputableList ComputableList;

		[Rule("<Stm List> ::= <Stm> <Stm List>")]
		public USpkStmList(USpkComputable stm, USpkStmList stmList)
		{
			// The tail's list is taken over by reference, so for s1 s2 the list grows from [] to
			// [s2] to [s1, s2].
			ComputableList = stmList != null ? stmList.ComputableList : new USpkComputableList();

			if (stm != null)
			{
				ComputableList.Insert(0, stm);
			}
		}

		[Rule("<Stm List> ::=")]
		public USpkStmList()
		{
			ComputableList = new USpkComputableList();
		}
		/// <summary>
		/// Unlike the rule constructor, this one adds stm with no null check.
		/// </summary>
		public USpkStmList(USpkComputable stm)
		{
			ComputableList = new USpkComputableList();
			ComputableList.Add(stm);
		}
		#region SpkComputable
		public override BSNParser.Parser.IToken Token => this;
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

/*
 * Builds one node from a right-recursive grammar rule for arguments separated by semicolons. Each
 * reduction puts its head argument in front of the tail's list, so the finished node holds the
 * arguments in source order. Executing the node hands the whole list to the stack's executor, and
 * serializing it writes only that list.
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
	public class USpkArgs : USpkComputable
	{
		public USpkComputableList ComputableList;

		public USpkArgs()
		{
			ComputableList = new USpkComputableList();
		}

		[Rule("<Args> ::= <Arg> ~';' <Args>")]
		public USpkArgs(USpkComputable arg, USpkComputable args)
		{
			// The tail's list is taken over by reference, not copied, so the inner node and this
			// one share it. Otherwise the tail is a single argument and becomes the list's first
			// element before the head is put in front of it.
			if (args is USpkArgs)
			{
				USpkArgs prevArgs = args as USpkArgs;
				ComputableList = prevArgs.ComputableList;
			}
			else
			{
				ComputableList = new USpkComputableList();
				ComputableList.Insert(0, args);
			}

			if (arg != null)
			{
				ComputableList.Insert(0, arg);
			}
		}

		public USpkArgs(USpkComputable arg)
		{
			ComputableList = new USpkComputableList();
			ComputableList.Insert(0, arg);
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

/*
 * Carries a ready-made runtime value as a syntax node, so host values can be passed where nodes
 * are expected, as in the USpkComputableList constructors. Executing the node puts its held value
 * straight into the stack's return slot.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Security.Cryptography;
using Sputnik.BSNParser.Parser;

namespace Sputnik.UParser.LSpk
{
	public class USpkSvLink : USpkComputable
	{
		public USv Sv;

		public USpkSvLink(USv sv)
		{
			Sv = sv;
		}
		public USpkSvLink()
		{
			Sv = new USv();
		}

		#region SpkComputable
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.NonExecute;
		public override void Execute(UStack stack)
		{
			// The same USv object is placed in the slot; no new value is made here.
			stack.SetRetVar(Sv);
		}
		#endregion

		#region Serializable
		/// <summary>
		/// Nothing is written, so ToBinary stores only the type name. FromBinary then rebuilds the
		/// node through the parameterless constructor with a new USv.
		/// </summary>
		public override void Serialize(UByteBuffer stream)
		{
		}

		public override void Unserialize(UByteBuffer stream)
		{
		}
		#endregion
	}
}

/*
 * Stands in for a missing node: the list indexer of USpkComputableList returns one for any
 * out-of-range index. Executing it only clears the stack's return slot, and it has no state to
 * serialize.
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
	public class USpkBlankComputable : USpkComputable
	{
		/// <summary>
		/// FromBinary rebuilds nodes through Activator.CreateInstance, so this parameterless
		/// constructor must stay public.
		/// </summary>
		public USpkBlankComputable()
		{

		}

		#region SpkComputable
		public override IToken Token => this;
		public override USpkComputableType Type => USpkComputableType.NonExecute;
		public override void Execute(UStack stack)
		{
			stack.ResetRetVar();
		}
		#endregion

		#region Serializable
		public override void Serialize(UByteBuffer stream)
		{
			
		}

		public override void Unserialize(UByteBuffer stream)
		{
			
		}
		#endregion
	}
}

/*
 * Implements the script function encpassfrombinary(bytes), which converts its one argument to
 * binary and builds a UCryptoPass from those bytes. The result is the input that decryptaes
 * expects. A wrong argument count raises FunctionWrongParamCount.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncEncPassFromBinary : IUFunction
	{
		public USpkFuncEncPassFromBinary()
		{
		}

		public string FunctionName => "encpassfrombinary";

		public bool IsFunction => true;

		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose()
		{
			if (IsFunctionDisposed) return;
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 param", FunctionName);
				return;
			}

			byte[] bytes = args[0].GetSv(paramStack).ToBinary().Data;
			var pass = new UCryptoPass(bytes);
			// If the pass is already disposed right after construction, it is not returned. The
			// script gets a reset return value and no error.
			if (pass.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(pass, true);
		}
	}
}

/*
 * Implements the script function enckeyfrombinary(bytes), which converts its one argument to
 * binary and builds a UCryptoKey from those bytes. A wrong argument count raises
 * FunctionWrongParamCount.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncEncKeyFromBinary : IUFunction
	{
		public USpkFuncEncKeyFromBinary()
		{
		}

		public string FunctionName => "enckeyfrombinary";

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
			var key = new UCryptoKey(bytes);
			// If the key is already disposed right after construction, it is not handed to the
			// script. The function gives a reset return value instead and raises no error.
			if (key.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(key, true);
		}
	}
}

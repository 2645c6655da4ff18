/*
 * Implements the script function decryptpass(key, data), which passes a UCryptoKey and binary data
 * to UCrypto.DecryptPass. A wrong argument count raises FunctionWrongParamCount. A missing or
 * disposed key, or a null result, gives a reset return value and raises no error.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncDecryptPass : IUFunction
	{
		public USpkFuncDecryptPass()
		{
		}

		public string FunctionName => "decryptpass";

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
			if (args.Count != 2)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 2 params", FunctionName);
				return;
			}

			var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
			if (key == null || key.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			var binary = args[1].GetSv(paramStack).ToBinary();
			var decrypted = UCrypto.DecryptPass(key, binary.Data);
			if (decrypted == null)
			{
				stack.ResetRetVar();
				return;
			}

			// The result of DecryptPass goes to the stack as it is; it is not wrapped in a
			// UByteString the way the other decrypt functions wrap their bytes.
			stack.SetRetVar(decrypted, true);
		}
	}
}

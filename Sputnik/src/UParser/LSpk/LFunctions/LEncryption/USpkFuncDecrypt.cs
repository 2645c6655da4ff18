/*
 * Implements the script function decrypt(key, data), which decrypts binary data with a UCryptoKey
 * passed as the first argument and returns the plain bytes as a UByteString. A wrong argument
 * count raises FunctionWrongParamCount. A missing or disposed key, or a null result from
 * UCrypto.Decrypt, gives a reset return value and raises no error.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncDecrypt : IUFunction
	{
		public USpkFuncDecrypt()
		{
		}

		public string FunctionName => "decrypt";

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

			// The key is checked before the second argument is evaluated, so a bad key returns
			// before the data is converted to binary.
			var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
			if (key == null || key.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			var binary = args[1].GetSv(paramStack).ToBinary();
			var decrypted = UCrypto.Decrypt(binary.Data, key);
			if (decrypted == null)
			{
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(new UByteString(decrypted, true));
		}
	}
}

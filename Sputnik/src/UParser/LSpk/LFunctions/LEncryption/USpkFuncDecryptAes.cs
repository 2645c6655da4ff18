/*
 * Implements the script function decryptaes(pass, data), which decrypts binary data with
 * UCrypto.AesDecrypt and returns the result as a UByteString. It follows the same steps as decrypt
 * but takes a UCryptoPass instead of a UCryptoKey. A wrong argument count raises
 * FunctionWrongParamCount. A null or disposed pass, or a null decryption result, gives a reset
 * return value and raises no error.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncDecryptAes : IUFunction
	{
		public USpkFuncDecryptAes()
		{
		}

		public string FunctionName => "decryptaes";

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

			// The first argument must hold a UCryptoPass; a key object made by enccreatekey or
			// enckeyfrombinary is a different type.
			var pass = args[0].GetSv(paramStack).GetObject<UCryptoPass>();
			if (pass == null || pass.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			var binary = args[1].GetSv(paramStack).ToBinary();
			var data = UCrypto.AesDecrypt(binary.Data, pass);
			if (data == null)
			{
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(new UByteString(data, true));
		}
	}
}

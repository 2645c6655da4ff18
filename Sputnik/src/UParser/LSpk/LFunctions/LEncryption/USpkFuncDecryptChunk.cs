/*
 * Implements the script function decryptchunk(key, data), which passes a UCryptoKey and binary
 * data to UCrypto.DecryptChunk and returns the bytes as a UByteString. A wrong argument count
 * raises FunctionWrongParamCount. A null or disposed key, or a null result, gives a reset return
 * value and raises no error.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncDecryptChunk : IUFunction
	{
		public USpkFuncDecryptChunk()
		{
		}

		public string FunctionName => "decryptchunk";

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
			// Both arguments are evaluated before the key check, so the data is converted to
			// binary even when the call then returns early.
			var binary = args[1].GetSv(paramStack).ToBinary();
			if (key == null || key.IsDisposed)
			{
				stack.ResetRetVar();
				return;
			}

			// Unlike UCrypto.Decrypt, this call takes the key first and the data second.
			var data = UCrypto.DecryptChunk(key, binary.Data);
			if (data == null)
			{
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(new UByteString(data, true));
		}
	}
}

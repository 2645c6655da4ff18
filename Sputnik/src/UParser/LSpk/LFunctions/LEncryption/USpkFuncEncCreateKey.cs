/*
 * Implements the script function enccreatekey([size]), which builds a new UCryptoKey of the given
 * size and returns it to the script. The size defaults to 2048. It must be at least 1024 and a
 * power of two; otherwise an Exception error is raised with a reset return value.
 */
using System;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
	public class USpkFuncEncCreateKey : IUFunction
	{
		public USpkFuncEncCreateKey()
		{
		}

		public string FunctionName => "enccreatekey";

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
			if (args.Count != 0 && args.Count != 1)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 0 or 1 param", FunctionName);
				return;
			}

			// If a size argument is given, it is converted with ToInt32.
			int size = args.Count >= 1
				? args[0].GetSv(paramStack).ToInt32()
				: 2048;
			if (size < 1024)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.Exception,
					"%s() size must be 1024 or higher", FunctionName);
				return;
			}

			// Because of the check above, only positive values reach this cast to uint, so a
			// negative int never wraps into a large unsigned number. For example, 3000 passes the
			// first check but fails here, while 4096 passes both.
			if (!UMathUtils.IsPowerOfTwo((uint)size))
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.Exception,
					"%s() size must be a power of 2", FunctionName);
				return;
			}

			var key = new UCryptoKey(size);
			stack.SetRetVar(key, true);
		}
	}
}

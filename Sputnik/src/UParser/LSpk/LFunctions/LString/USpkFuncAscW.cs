/*
 * Implements ascw, which returns the full 16-bit code of its single argument's char conversion,
 * where asc keeps only 8 bits; other argument counts raise an error.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAscW : IUFunction
	{
		public string FunctionName => "ascw";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose()
        {
            if(IsFunctionDisposed) return;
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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Storing the code in a ushort keeps all 16 bits, so U+0141 returns 321.
			ushort c = args[0].GetSv(paramStack).ToChar();
			stack.SetRetVar(c);
		}
	}
}

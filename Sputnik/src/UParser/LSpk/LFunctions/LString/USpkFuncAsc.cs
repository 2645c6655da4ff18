/*
 * Implements the script function asc, which takes exactly one argument, converts it to a char and
 * returns the low 8 bits of that code; any other argument count raises a wrong-param-count error
 * through the stack's handler.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAsc : IUFunction
	{
		public string FunctionName => "asc";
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

			// The byte cast keeps only the low 8 bits of the code, so 'A' (65) stays 65 while
			// U+0141 (321) becomes 65.
			byte c = (byte)args[0].GetSv(paramStack).ToChar();
			stack.SetRetVar(c);
		}
	}
}

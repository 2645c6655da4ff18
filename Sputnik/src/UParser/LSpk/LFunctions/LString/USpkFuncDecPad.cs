/*
 * Implements decpad, which reads a string and an integer size from exactly two arguments, passes
 * both to UStringUtils.DecPad and returns its string result.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncDecPad : IUFunction
	{
		public string FunctionName => "decpad";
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
			if (args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str = args[0].GetSv(paramStack).ToString();
			// The size is converted with ToInt32 and passed on as it is; no range check happens
			// here, so zero or negative sizes reach DecPad unchanged.
			int size = args[1].GetSv(paramStack).ToInt32();
			var res = UStringUtils.DecPad(str, size);
			stack.SetRetVar(res, true);

		}
	}
}

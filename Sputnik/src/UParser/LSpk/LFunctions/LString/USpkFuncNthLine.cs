/*
 * Implements nthline, which returns one line of a string chosen by a zero-based index given in the
 * script; the index is optional and defaults to the first line. One or two arguments are accepted.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncNthLine : IUFunction
	{
		public string FunctionName => "nthline";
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
			if (args.Count is not (1 or 2))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str = args[0].GetSv(paramStack).ToString();
			int lineNo = (args.Count >= 2) ? args[1].GetSv(paramStack).ToInt32() : 0;
			lineNo++; // the lines start at 1 so there is no line 0
			var snippit = UStringUtils.GetLine(str, lineNo);
			stack.SetRetVar(snippit, true);
		}
    }
}

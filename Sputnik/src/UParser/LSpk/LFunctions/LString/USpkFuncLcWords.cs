/*
 * Implements lcwords, which converts its single argument to a string, passes it to
 * UStringUtils.LowercaseWords and returns the resulting string; any other argument count raises a
 * wrong-param-count error.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncLcWords : IUFunction
	{
		public string FunctionName => "lcwords";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		/// <summary>
		/// Disposal only sets the flag, and a second call returns early, so calling it more than
		/// once has no further effect.
		/// </summary>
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

			string str = args[0].GetSv(paramStack).ToString();
			var res = UStringUtils.LowercaseWords(str);
			stack.SetRetVar(res, true);
		}
	}
}

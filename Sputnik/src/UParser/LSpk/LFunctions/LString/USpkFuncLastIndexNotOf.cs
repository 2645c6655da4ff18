/*
 * Implements the script function lastindexnotof. It reads the text and the search text as strings,
 * applies the optional ignore-case flag, offset and end limit, and returns the int that
 * UStringUtils.LastIndexNotOf computes from them. Argument counts 2 to 5 are accepted; any other
 * count is reported through the handler and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    /// <summary>
    /// lastindexnotof(string, substring, [ignoreCase = false, offset = 0, end])
    /// 给出 end 时按 end 限制查找范围
    /// </summary>
    public class USpkFuncLastIndexNotOf : IUFunction
	{
		public string FunctionName => "lastindexnotof";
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
			if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// end falls back to 0 when omitted, so LastIndexNotOf gets hasLimit, which is true
			// only with five arguments, to know whether that 0 is a real limit.
			bool hasLimit = args.Count >= 5;

			string str = args[0].GetSv(paramStack).ToString();
			string search = args[1].GetSv(paramStack).ToString();
			// ignoreCase defaults to false and offset to 0 when those arguments are omitted.
			bool ignoreCase = args.Count >= 3 && (bool)args[2].GetSv(paramStack);
			int offset = args.Count >= 4 ? (int)args[3].GetSv(paramStack) : 0;
			int end = hasLimit ? (int)args[4].GetSv(paramStack) : 0;

			// offset and end are passed as read, with no reordering for the backward search; how
			// they bound the range is decided inside LastIndexNotOf.
			int ret = UStringUtils.LastIndexNotOf(str, search, offset, end, ignoreCase, hasLimit);

			stack.SetRetVar(ret);
		}
	}
}

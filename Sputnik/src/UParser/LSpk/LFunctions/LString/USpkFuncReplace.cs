/*
 * Implements replace, which substitutes a search string with a replacement inside a source string
 * through UStringUtils.Replace; it takes three to five arguments, the last two being an optional
 * case flag and an optional limit.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncReplace : IUFunction
	{
		
		public string FunctionName => "replace";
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
			if (args.Count is not (3 or 4 or 5))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 3, 4 or 5 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str = args[0].GetSv(paramStack).ToString();
			string search = args[1].GetSv(paramStack).ToString();
			string rep = args[2].GetSv(paramStack).ToString();
			// Omitted optional arguments fall back to case-sensitive matching and a limit of -1,
			// so replace(s, "a", "b") behaves like replace(s, "a", "b", false, -1); what a limit
			// of -1 means is decided inside Replace.
			bool ignoreCase = (args.Count > 3) ? args[3].GetSv(paramStack).ToBool() : false;
			int maxReplacementCount = (args.Count > 4) ? args[4].GetSv(paramStack).ToInt32() : -1;
			string res = UStringUtils.Replace(str, search, rep, ignoreCase, maxReplacementCount);
			stack.SetRetVar(res, true);
		}
    }
}

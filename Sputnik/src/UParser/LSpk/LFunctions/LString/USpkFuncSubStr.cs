using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    /// <summary>
    /// Script function substr(str, start [, length [, replacement]]). The start, length and
    /// replacement can also be passed as an array in place of start.
    /// </summary>
    public class USpkFuncSubStr : IUFunction
	{
		public string FunctionName => "substr";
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
			if (args.Count is not (2 or 3 or 4))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			var strV = args[0].GetSv(paramStack);
			string str = strV.ToString();

			bool hasLength =				(args.Count >= 3);
			bool hasReplacement =			(args.Count >= 4);
			var startV = args[1].GetSv(paramStack);
			int start = 0;
			int length = (hasLength) ? args[2].GetSv(paramStack).ToInt32() : 0;
			var replacementV = (hasReplacement) ? args[3].GetSv(paramStack) : null;

			string res;
			// The array form applies only with exactly two arguments; [start], [start, length] and
			// [start, length, replacement] map to the same values as separate arguments.
			if (args.Count == 2 && startV.Type == USvType.Array)
			{
				var arr = startV.GetArray();
				long count = arr.Count;
				// An empty array or one with more than three items matches no case, so start stays
				// 0 and the length is unused.
				switch (count - 1)
				{
					case 0: // Only 1 input
						start = (int)arr.Get("0");
						break;
					case 1: // 2 inputs
						start = (int)arr.Get("0");
						length = (int)arr.Get("1");
						hasLength = true;
						break;
					case 2: // 3 inputs
						start = (int)arr.Get("0");
						length = (int)arr.Get("1");
						replacementV = arr.Get("2");
						hasLength = true; 
						hasReplacement = true;
						break;
				}
			}
			else
			{
				start = args[1].GetSv(paramStack).ToInt32();
			}

			if (!hasReplacement)
			{
				res = UStringUtils.SubStr(str, start,
					hasLength, length, false, "");
			}
			else if (replacementV.GetObject<IUFunction>() is IUFunction func && func.IsFunction && !func.IsFunctionDisposed)
			{
				res = UStringUtils.SubStr(str, start,
					hasLength, length, func, paramStack);
			}
			else
			{
				res = UStringUtils.SubStr(str, start, 
					hasLength, length, true, (string)replacementV);
			}

			stack.SetRetVar(res, true);
		}
		
    }
}

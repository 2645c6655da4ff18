/*
 * Implements ascwarray, which converts its one argument to a string and returns a new script array
 * with one Int64 element per UTF-16 code unit, keeping the full 16-bit value; other argument
 * counts raise an error.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAscWArray : IUFunction
	{
		public string FunctionName => "ascwarray";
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

			var str = args[0].GetSv(paramStack).ToString();
			var resArr = new USv(USvType.Array, null);
			var arr = resArr.GetArray();
			// Each char widens to long unchanged, so "Ł!" gives [321, 33], and a character outside
			// the Basic Multilingual Plane adds two elements, one per surrogate.
			foreach (var c in str)
				arr.Push(new USv((long)c));
			stack.SetRetVar(resArr);
		}
	}
}

/*
 * Implements ascarray, which converts its single argument to a string and returns a new script
 * array with one Int64 element per UTF-16 char, each narrowed to a byte first; a wrong argument
 * count raises an error through the stack's handler.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAscArray : IUFunction
	{
		public string FunctionName => "ascarray";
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

			string str = args[0].GetSv(paramStack).ToString();
			var resArr = new USv(USvType.Array, null);
			var arr = resArr.GetArray();
			// The byte loop variable makes each char convert explicitly to byte, so "Hi" yields
			// [72, 105] and an empty string yields an empty array.
			foreach (byte c in str)
				arr.Push(new USv((long)c));
			stack.SetRetVar(resArr);
		}
	}
}

/*
 * Backs strverscmp, which passes the string forms of its first two arguments and an optional bool
 * flag from the third to UStringUtils.StrVersCmp and returns the int result. The flag is false
 * when only two arguments are given. Argument counts other than two or three raise
 * FunctionWrongParamCount and reset the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncStrVersCmp : IUFunction {
		public string FunctionName => "strverscmp";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}
			IsFunctionDisposed = true;
		}
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count is not (2 or 3)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 param", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string left = args[0].GetSv(paramStack).ToString();
			string right = args[1].GetSv(paramStack).ToString();
			bool c = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

			int i = UStringUtils.StrVersCmp(left, right, c);
			stack.SetRetVar(i);
		}
	}
}

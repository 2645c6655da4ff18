using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function atob(str, start) parses a big integer with no offset output.
	/// </summary>
	public class USpkFuncAtob : IUFunction {
		public string FunctionName => "atob";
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
			int c = args.Count;
			if (c is not (1 or 2)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string s = args[0].GetSv(paramStack).ToString();
			// The start index defaults to 0 when the second argument is omitted.
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			UBigInt bi = UStringUtils.Atob(s, b);
			// The big integer is returned as its string form.
			stack.SetRetVar((string)bi, true);
		}
	}
}

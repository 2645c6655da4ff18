using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function strtob(str, start, offset) parses a big integer and returns it as a string.
	/// </summary>
	public class USpkFuncStrToB : IUFunction {
		public string FunctionName => "strtob";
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
			if (c < 1 || c > 3) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			// A third argument that is a literal null counts as absent, so no offset is written
			// back and the overload without an offset is used.
			bool s3 = c is >= 3 && args[2] is not USpkNull;
			string s = args[0].GetSv(paramStack).ToString();
			// Without a start argument reading starts at index 0, and that value is passed unchanged
			// to the parser.
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			USv offSv = s3 ? args[2].GetSv(paramStack) : null;
			int off = 0;
			UBigInt bi = s3 ? UStringUtils.StrToB(s, b, ref off) : UStringUtils.StrToB(s, b);
			// The big integer is returned in string form.
			stack.SetRetVar((string)bi, true);
			if (s3) {
				// The parse offset is stored only after the return value is set, and it is written
				// through the value the third argument evaluated to.
				offSv.SetValueInt64(off);
			}
		}
	}
}

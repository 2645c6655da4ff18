/*
 * Implements strtof for scripts by parsing the first argument's string form from an optional start
 * index with UStringUtils.StrToF and returning the float. A non-null third argument receives the
 * offset the parser reports. One to three arguments are accepted; any other count raises
 * FunctionWrongParamCount.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function strtof(str, start, offset) parses a single-precision float.
	/// </summary>
	public class USpkFuncStrToF : IUFunction {
		public string FunctionName => "strtof";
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
			// A literal null third argument counts as absent. For strtof(s, 0, null), c is 3 but
			// s3 is false, so the overload without an offset runs.
			bool s3 = c is >= 3 && args[2] is not USpkNull;
			string s = args[0].GetSv(paramStack).ToString();
			// The start index defaults to 0 when omitted.
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			USv offSv = s3 ? args[2].GetSv(paramStack) : null;
			int off = 0;
			float fl = s3 ? UStringUtils.StrToF(s, b, ref off) : UStringUtils.StrToF(s, b);
			stack.SetRetVar(fl);
			if (s3) {
				offSv.SetValueInt64(off);
			}
		}
	}
}

/*
 * Implements strtol, which parses the first argument's string form from an optional start index in
 * a given radix and returns a long. It can also report the offset through a third argument. One to
 * four arguments are accepted; any other count raises FunctionWrongParamCount and resets the
 * return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function strtol(str, start, offset, radix) parses a signed 64-bit value.
	/// </summary>
	public class USpkFuncStrToL : IUFunction {
		public string FunctionName => "strtol";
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
			if (c is not (1 or 2 or 3 or 4)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			bool s3 = c is >= 3 && args[2] is not USpkNull;
			string s = args[0].GetSv(paramStack).ToString();
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			// The radix defaults to 10 and is read from the fourth argument even when the third is
			// null.
			int d = c >= 4 ? args[3].GetSv(paramStack).ToInt32() : 10;
			USv offSv = s3 ? args[2].GetSv(paramStack) : null;
			int off = 0;
			// For strtol(s, 0, null, 16), the offset-less overload runs with d = 16. When the
			// third argument is a variable, off is filled and then written back into it.
			long l = s3 ? UStringUtils.StrToL(s, b, ref off, d) : UStringUtils.StrToL(s, b, d);
			stack.SetRetVar(l);
			if (s3) {
				offSv.SetValueInt64(off);
			}
		}
	}
}

/*
 * Implements strtoul, which parses the first argument's string form from an optional start index
 * and radix with UStringUtils.StrTouL and returns a ulong. It optionally writes the parser's
 * offset into a third argument. One to four arguments are accepted; any other count raises
 * FunctionWrongParamCount and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function strtoul(str, start, offset, radix) parses an unsigned 64-bit value.
	/// </summary>
	public class USpkFuncStrTouL : IUFunction {
		public string FunctionName => "strtoul";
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
			// The offset is captured only when a third argument exists and is not a literal null.
			bool s3 = c is >= 3 && args[2] is not USpkNull;
			string s = args[0].GetSv(paramStack).ToString();
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			int d = c >= 4 ? args[3].GetSv(paramStack).ToInt32() : 10;
			USv offSv = s3 ? args[2].GetSv(paramStack) : null;
			int off = 0;
			// For strtoul(s, 2, v), the ref overload is called with b = 2 and d = 10, and off is
			// then stored into v as a 64-bit integer.
			ulong r = s3 ? UStringUtils.StrTouL(s, b, ref off, d) : UStringUtils.StrTouL(s, b, d);
			stack.SetRetVar(r);
			if (s3) {
				offSv.SetValueInt64(off);
			}
		}
	}
}

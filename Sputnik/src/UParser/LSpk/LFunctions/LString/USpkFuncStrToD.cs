/*
 * Implements strtod for scripts. The first argument's string form and an optional start index go
 * to UStringUtils.StrToD, and the double becomes the return value. A third argument that is not a
 * literal null acts as an output: the overload taking a ref offset is called, and the offset it
 * reports is written back into that argument.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function strtod(str, start, offset) parses a double.
	/// </summary>
	public class USpkFuncStrToD : IUFunction {
		public string FunctionName => "strtod";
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
			bool s3 = c is >= 3 && args[2] is not USpkNull;
			string s = args[0].GetSv(paramStack).ToString();
			// When the start index is omitted it is 0.
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			USv offSv = s3 ? args[2].GetSv(paramStack) : null;
			int off = 0;
			double dbl = s3 ? UStringUtils.StrToD(s, b, ref off) : UStringUtils.StrToD(s, b);
			stack.SetRetVar(dbl);
			// The offset is written only after the return value is set. For strtod(s, 0, null), s3
			// is false and nothing is written.
			if (s3) {
				offSv.SetValueInt64(off);
			}
		}
	}
}

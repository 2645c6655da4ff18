/*
 * Implements atol for scripts. The first argument's string form and an optional int start index go
 * to UStringUtils.Atol, and the resulting long becomes the return value. Argument counts other
 * than one or two raise FunctionWrongParamCount and reset the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function atol(str, start) parses a signed 64-bit integer with no offset output.
	/// </summary>
	public class USpkFuncAtol : IUFunction {
		public string FunctionName => "atol";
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
			if (args.Count is not (1 or 2)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string s = args[0].GetSv(paramStack).ToString();
			// The start index defaults to 0 when omitted.
			int b = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			long l = UStringUtils.Atol(s, b);
			// The long is stored directly, without the string conversion that atob applies to its
			// big integer.
			stack.SetRetVar(l);
		}
	}
}

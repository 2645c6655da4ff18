/*
 * Implements strpbrk, which searches the first argument's string form for characters from the
 * second via UStringUtils.Strpbrk. It returns the index found, or resets the return value when the
 * search gives -1. Optional third and fourth arguments supply an offset and a length, and two to
 * four arguments are accepted.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncStrpbrk : IUFunction {
		public string FunctionName => "strpbrk";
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
			if (args.Count is not (2 or 3 or 4)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			string chars = args[1].GetSv(paramStack).ToString();
			int offset = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
			int length = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : 0;
			// length is 0 both when it is omitted and when it is passed as 0, so hasLength tells
			// Strpbrk whether a fourth argument was actually given.
			bool hasLength = args.Count >= 4;
			int idx = UStringUtils.Strpbrk(str, chars, offset, hasLength, length);
			if (idx is -1) {
				stack.ResetRetVar();
				return;
			}
			stack.SetRetVar(idx);
		}
	}
}

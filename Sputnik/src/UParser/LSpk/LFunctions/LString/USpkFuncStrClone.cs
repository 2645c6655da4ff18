/*
 * Implements strclone for scripts. Exactly one argument is required; its string form is passed to
 * UStringUtils.StrClone, and that method's result becomes the return value. Any other argument
 * count raises FunctionWrongParamCount and clears the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncStrClone : IUFunction {
		public string FunctionName => "strclone";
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
			if (args.Count is not 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			// The second argument true is the same flag that atob and strtok pass when they return
			// a string.
			stack.SetRetVar(UStringUtils.StrClone(str), true);
		}
	}
}

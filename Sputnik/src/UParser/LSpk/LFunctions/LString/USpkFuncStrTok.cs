/*
 * Implements strtok for scripts on top of UStringUtils.StrTok and returns its string result. With
 * two arguments, the first is the string and the second holds the separators. With one argument,
 * that argument holds the separators and null is passed as the string.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncStrTok : IUFunction {
		public string FunctionName => "strtok";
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
			// The separator's index depends on the count: a single argument uses args[0], while
			// two arguments use args[1].
			string sep = args[args.Count < 2 ? 0 : 1].GetSv(paramStack).ToString();
			string str = args.Count >= 2 ? args[0].GetSv(paramStack).ToString() : null;
			string result = UStringUtils.StrTok(str, sep);
			stack.SetRetVar(result, true);
		}
	}
}

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function splitsep(str, separators, spacers, keepNulls) splits a string by an array of
	/// separators and returns the result of UStringUtils.Split.
	/// </summary>
	public class USpkFuncSplitSep : IUFunction {
		public string FunctionName => "splitsep";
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
			if (c is not (2 or 3 or 4)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string s = args[0].GetSv(paramStack).ToString();
			// A value that is not an array is one separator (or one spacer) on its own.
			USv sepSv = args[1].GetSv(paramStack);
			UAv sep = sepSv.GetArray() ?? new UAv(new[] { sepSv.ToString() });
			// When no third argument is given, an empty array is passed as spacers.
			USv spacersSv = c >= 3 ? args[2].GetSv(paramStack) : null;
			UAv spacers = spacersSv == null ? new() : spacersSv.GetArray() ?? new UAv(new[] { spacersSv.ToString() });
			// keepNulls is false unless a fourth argument converts to true.
			bool keepNulls = c >= 4 && args[3].GetSv(paramStack).ToBool();
			stack.SetRetVar(UStringUtils.Split(s, sep, spacers, keepNulls));
		}
	}
}

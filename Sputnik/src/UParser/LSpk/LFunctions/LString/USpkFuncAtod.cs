/*
 * Exposes atod to scripts by reading the text from the first argument and an optional start index
 * from the second, then returning the double that UStringUtils.Atod produces. Calls with zero or
 * more than two arguments raise FunctionWrongParamCount, clear the return value and skip parsing.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	/// <summary>
	/// Script function atod(str, start) parses a double with no offset output.
	/// </summary>
	public class USpkFuncAtod : IUFunction {
		public string FunctionName => "atod";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }
		/// <summary>
		/// Disposal only sets IsFunctionDisposed, and the early return makes a repeated call do
		/// nothing.
		/// </summary>
		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}
			IsFunctionDisposed = true;
		}
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			int c = args.Count;
			if (c is not (1 or 2)) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			string s = args[0].GetSv(paramStack).ToString();
			// Without a second argument reading starts at index 0.
			int b = c >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			double dbl = UStringUtils.Atod(s, b);
			stack.SetRetVar(dbl);
		}
	}
}

/*
 * Exposes the script function metaphone, which converts its first argument to a string, computes
 * its key with the Metaphone extension, and, when a second argument is given, may shorten that key
 * to a maximum length before returning it.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncMetaphone : IUFunction {
		public string FunctionName { get { return "metaphone"; } }
		public bool IsFunction { get { return true; } }
		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		#region IDisposable
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose() {
			if (IsFunctionDisposed) return;

			IsFunctionDisposed = true;
		}
		#endregion
		#region IUFunction
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			// One or two arguments are accepted; any other count raises FunctionWrongParamCount
			// and clears the return value.
			if (args.Count != 1 && args.Count != 2) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString().Metaphone();

			if (args.Count >= 2) {
				int maxLen = args[1].GetSv(paramStack).ToInt32();

				// The key is cut only for a positive maxLen shorter than it; a four-character key
				// with maxLen 2 keeps its first two characters, while maxLen 0 or below leaves it
				// whole.
				if (str.Length > maxLen && maxLen > 0 && str.Length != maxLen) str = str.Substring(0, maxLen);
			}

			stack.SetRetVar(str, true);
		}
		#endregion
	}
}

/*
 * Exposes the script function countchars, which takes exactly two arguments, converts both to
 * strings and returns what the CountChars extension gives for the first string with the second as
 * the characters to look for.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncCountChars : IUFunction {
		public string FunctionName { get { return "countchars"; } }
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
			// Any count other than two raises FunctionWrongParamCount and clears the return value,
			// so no count is produced.
			if (args.Count != 2) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			string lookFor = args[1].GetSv(paramStack).ToString();

			stack.SetRetVar(str.CountChars(lookFor));
		}
		#endregion
	}
}

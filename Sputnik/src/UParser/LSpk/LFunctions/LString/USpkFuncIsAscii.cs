/*
 * Exposes the script function isascii, which requires exactly one argument, converts it to a
 * string and returns the result of the IsAscii extension for that string.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncIsAscii : IUFunction {
		public string FunctionName { get { return "isascii"; } }
		public bool IsFunction { get { return true; } }
		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		#region IDisposable
		public bool IsFunctionDisposed { get; set; }
		/// <summary>
		/// Disposal only sets the flag; the early return makes repeated calls do nothing.
		/// </summary>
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
			// Any count other than one raises FunctionWrongParamCount and clears the return value.
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string name = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(name.IsAscii());
		}
		#endregion
	}
}

/*
 * Exposes the script function splitwidth, which converts its first argument to a string and its
 * second to an integer width, then returns the Split extension's result, also passing a break
 * string when a third argument is given.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncSplitWidth : IUFunction {
		public string FunctionName { get { return "splitwidth"; } }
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
			// Two or three arguments are accepted; any other count raises FunctionWrongParamCount
			// and clears the return value.
			if (args.Count != 2 && args.Count != 3) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			int width = args[1].GetSv(paramStack).ToInt32();

			// The overload with a break string is used only when a third argument exists;
			// otherwise only the width is passed.
			if (args.Count >= 3) {
				string _break = args[2].GetSv(paramStack).ToString();

				stack.SetRetVar(str.Split(width, _break));
			} else {
				stack.SetRetVar(str.Split(width));
			}
		}
		#endregion
	}
}

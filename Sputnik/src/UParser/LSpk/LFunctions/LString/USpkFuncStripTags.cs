/*
 * Exposes the script function striptags, which returns its string argument with tags removed by
 * the StripTags extension. A second argument lists tags to keep, and a third receives the count
 * that the extension reports through its ref parameter.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncStripTags : IUFunction {
		public string FunctionName { get { return "striptags"; } }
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
			// One to three arguments are accepted; any other count raises FunctionWrongParamCount
			// and clears the return value.
			if (args.Count != 1 && args.Count != 2 && args.Count != 3) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			switch (args.Count) {
				case 1:
					stack.SetRetVar(str.StripTags(), true);
					break;
				default: {
						USv allowable = args[1].GetSv(paramStack);
						// An array of allowed tags is joined with no separator into one string, so
						// elements "<b>" and "<i>" become "<b><i>"; any other type is converted
						// straight to a string.
						string s = (allowable.Type == USvType.Array) ? allowable.GetArray().JoinArray("") : allowable.ToString();
						USv count = (args.Count >= 3) ? args[2].GetSv(paramStack) : null;

						// _count starts at 0 and is filled by StripTags through ref; the value
						// taken from the third argument is then set to it, and with only two
						// arguments the count is discarded.
						int _count = 0;
						stack.SetRetVar(str.StripTags(s, ref _count), true);
						if (count != null) {
							count.SetValueInt64(_count);
						}
					}
					break;
			}
		}
		#endregion
	}
}

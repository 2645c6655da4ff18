/*
 * Exposes the script function levenshtein, which converts its first two arguments to strings and
 * returns the distance the Levenshtein string extension computes between them. With five
 * arguments, the last three are read as integer costs for insertion, replacement and deletion, in
 * that order, and go to the overload that takes costs.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncLevenshtein : IUFunction {
		public string FunctionName { get { return "levenshtein"; } }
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
			// Only two or five arguments pass; three or four are rejected like any other count,
			// with FunctionWrongParamCount and a cleared return value.
			if (args.Count != 2 && args.Count != 5) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 5 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str1 = args[0].GetSv(paramStack).ToString();
			string str2 = args[1].GetSv(paramStack).ToString();

			switch (args.Count) {
				case 2: {
						stack.SetRetVar(str1.Levenshtein(str2));
					}
					break;
				case 5: {
						// The costs are passed to the overload in the same order they are read:
						// insertion, replacement, deletion.
						int costIns = args[2].GetSv(paramStack).ToInt32();
						int costRep = args[3].GetSv(paramStack).ToInt32();
						int costDel = args[4].GetSv(paramStack).ToInt32();

						stack.SetRetVar(str1.Levenshtein(str2, costIns, costRep, costDel));
					}
					break;
				default: {
						stack.SetRetVar(-1);
						return;
					}
			}
		}
		#endregion
	}
}

/*
 * Exposes the script function countwords, which hands its string argument to a
 * UStringUtils.CountWords overload picked by the argument count. Extra arguments add, in order, a
 * result format, a character list and a set of custom words. With two or three arguments the
 * overload returns an untyped object, so the code handles null, an array and any other value
 * separately before storing the return value.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncCountWords : IUFunction {
		public string FunctionName { get { return "countwords"; } }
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
			// One to four arguments are allowed; any other count raises FunctionWrongParamCount
			// and clears the return value.
			if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2, 3 or 4 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str = args[0].GetSv(paramStack).ToString();
			switch (args.Count) {
				case 1:
					// With only the string, the single-argument overload's result is returned
					// directly, with no format applied.
					stack.SetRetVar(UStringUtils.CountWords(str));
					break;
				case 2: {
						// The integer from the second argument is cast straight to
						// UWordCountResult to choose the form of the result.
						UWordCountResult format = (UWordCountResult)args[1].GetSv(paramStack).ToInt32();
						Object result = UStringUtils.CountWords(str, format);

						// A null result leaves the return value reset instead of set.
						if (result == null) {
							stack.ResetRetVar();
							break;
						}

						// An array result is returned as it is; any other object is wrapped in a
						// USv through FromObject and returned as a 64-bit integer.
						if (result is UAv) stack.SetRetVar(result as UAv);
						else {
							USv res = new USv();
							res.FromObject(result);
							stack.SetRetVar(res.ToInt64());
						}
					}
					break;
				case 3: {
						UWordCountResult format = (UWordCountResult)args[1].GetSv(paramStack).ToInt32();
						string charlist = args[2].GetSv(paramStack).ToString();
						Object result = UStringUtils.CountWords(str, format, charlist);

						if (result == null) {
							stack.ResetRetVar();
							break;
						}

						if (result is UAv) stack.SetRetVar(result as UAv);
						else {
							USv res = new USv();
							res.FromObject(result);
							stack.SetRetVar(res.ToInt64());
						}
					}
					break;
				case 4: {
						UWordCountResult format = (UWordCountResult)args[1].GetSv(paramStack).ToInt32();
						string charlist = args[2].GetSv(paramStack).ToString();
						USv customWords = args[3].GetSv(paramStack);
						// A fourth argument that is not an array is first turned into one, so
						// GetArray below is called on an array value.
						if (customWords.Type != USvType.Array) customWords.SetValueArray();

						stack.SetRetVar(UStringUtils.CountWords(str, format, charlist, customWords.GetArray()));
					}
					break;
			}
		}
		#endregion
	}
}

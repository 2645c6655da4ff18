/*
 * Registers five script string functions that hand their work to UStringUtils: mid, match, gmatch,
 * find and gsub. Each class checks the argument count, converts the arguments to strings and
 * numbers, and calls the matching helper. The result is stored as the function's return value. For
 * match, gmatch, find and gsub, the helper returns a ULuaRet. That ULuaRet is converted with ToSv
 * into the return value first and disposed afterwards, so the conversion always happens while the
 * result is still live.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LLua {

	/// <summary>
	/// mid takes either (text, begin [, end [, replacement]]) or (text, array), where the array holds
	/// one to three elements in that same order.
	/// </summary>
	public class USpkFuncMid : LInterfaces.IUFunction {
		public USpkFuncMid() {
		}

		public string FunctionName => "mid";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		/// <summary>
		/// Resolves begin, end and replacement either from separate arguments or from a single
		/// array argument. It then picks the Mid overload that fits the kind of replacement.
		/// </summary>
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 2 && args.Count != 3 && args.Count != 4) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv strv = args[0].GetSv(paramStack);
			string str1 = strv.ToString();

			int begIndex = 0;
			int endIndex = 0;

			// The argument count decides which parts apply. A third argument turns on the end
			// bound, and a fourth gives the replacement.
			bool hasEnd = args.Count >= 3;
			bool hasReplacement = args.Count >= 4;

			// This stays null when there is no fourth argument. It is read only when
			// hasReplacement is true, which the array path can also switch on.
			USv replacementRodv = hasReplacement ? args[3].GetSv(paramStack) : null;

			USv arg1 = args[1].GetSv(paramStack);

			// The array form is used only when there are exactly two arguments and the second one
			// is an array. A non-array second argument is converted to an integer begin index
			// instead.
			if (args.Count == 2 && arg1.Type == LEnums.USvType.Array) {
				UAv arg1Arr = arg1.GetArray();

				long count = arg1Arr.Count;

				// The branch is chosen by the number of array elements, which are read by the
				// string keys "0", "1" and "2". One element sets only the begin index and an end
				// of -1, with no end bound. Two elements also set the end, and three add the
				// replacement. For example, [2, 5] gives begIndex 2, endIndex 5 and hasEnd true.
				// An empty array, or one with more than three elements, matches no case and leaves
				// begin 0, end 0 and no end bound.
				switch (count - 1) {
					case 0: {
						begIndex = (int) arg1Arr.Get("0");
						endIndex = -1;
						break;
					}

					case 1: {
						begIndex = (int) arg1Arr.Get("0");
						endIndex = (int) arg1Arr.Get("1");
						hasEnd = true;
						break;
					}

					case 2: {
						begIndex = (int) arg1Arr.Get("0");
						endIndex = (int) arg1Arr.Get("1");
						replacementRodv = arg1Arr.Get("2");
						hasEnd = true;
						hasReplacement = true;
						break;
					}
				}
			} else {
				begIndex = args[1].GetSv(paramStack).ToInt32();
				// Without a third argument the end is -1 and hasEnd stays false, so Mid is told
				// that no end bound applies.
				endIndex = hasEnd ? args[2].GetSv(paramStack).ToInt32() : -1;
			}

			string mid;

			if (!hasReplacement) {
				// With no replacement, Mid gets false and an empty string for the replacement
				// slot.
				mid = UStringUtils.Mid(str1, begIndex, hasEnd, endIndex, false, "");
			} else {
				// A replacement that holds a live, undisposed script function is passed to Mid as
				// that function. Any other value is used by its string form.
				LInterfaces.IUFunction func = replacementRodv.GetObject<LInterfaces.IUFunction>();
				if (func != null && func.IsFunction && !func.IsFunctionDisposed) {
					mid = UStringUtils.Mid(str1, begIndex, hasEnd, endIndex, func, paramStack);
				} else {
					mid = UStringUtils.Mid(str1, begIndex, hasEnd, endIndex, true, (string) replacementRodv);
				}
			}

			stack.SetRetVar(mid, true);
		}
	}

	/// <summary>
	/// Implements match(text, pattern [, init]), where init defaults to 0. It returns the converted
	/// result of UStringUtils.Match.
	/// </summary>
	public class USpkFuncMatch : LInterfaces.IUFunction {
		public USpkFuncMatch() {
		}

		public string FunctionName => "match";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 2 && args.Count != 3) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();
			string pattern = args[1].GetSv(paramStack).ToString();
			int init = args.Count > 2 ? (int) args[2].GetSv(paramStack) : 0;

			Sputnik.LString.ULua.ULuaRet match = UStringUtils.Match(str1, pattern, init);
			stack.SetRetVar(match.ToSv());

			match.Dispose();
		}
	}

	/// <summary>
	/// Implements gmatch(text, pattern [, keypair [, init]]). The keypair flag defaults to false
	/// and init defaults to 0.
	/// </summary>
	public class USpkFuncGMatch : LInterfaces.IUFunction {
		public USpkFuncGMatch() {
		}

		public string FunctionName => "gmatch";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 2 && args.Count != 3 && args.Count != 4) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();
			string pattern = args[1].GetSv(paramStack).ToString();
			// gmatch takes the keypair flag third and init fourth; find() takes init third.
			bool asKeypair = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
			int init = args.Count >= 4 ? (int) args[3].GetSv(paramStack) : 0;

			Sputnik.LString.ULua.ULuaRet match = UStringUtils.GMatch(str1, pattern, asKeypair, init);
			stack.SetRetVar(match.ToSv());

			match.Dispose();
		}
	}

	/// <summary>
	/// Implements find(text, pattern [, init [, plain]]). init defaults to 0 and plain defaults to
	/// false; plain is forwarded to UStringUtils.Find unchanged.
	/// </summary>
	public class USpkFuncFind : LInterfaces.IUFunction {
		public USpkFuncFind() {
		}

		public string FunctionName => "find";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 2 && args.Count != 3 && args.Count != 4) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();
			string pattern = args[1].GetSv(paramStack).ToString();
			int init = args.Count > 2 ? (int) args[2].GetSv(paramStack) : 0;
			bool plain = args.Count > 3 && args[3].GetSv(paramStack).ToBool();

			Sputnik.LString.ULua.ULuaRet find = UStringUtils.Find(str1, pattern, init, plain);
			stack.SetRetVar(find.ToSv());

			find.Dispose();
		}
	}

	/// <summary>
	/// Implements gsub(text, pattern [, replacer [, max]]). The replacer is passed as a raw script
	/// value together with paramStack, and UStringUtils.GSub decides how to use it.
	/// </summary>
	public class USpkFuncGSub : LInterfaces.IUFunction {
		public USpkFuncGSub() {
		}

		public string FunctionName => "gsub";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 2 && args.Count != 3 && args.Count != 4) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();
			string pattern = args[1].GetSv(paramStack).ToString();

			// The limit stays -1 when no fourth argument is given.
			int maxSub = -1;

			if (args.Count > 3) {
				maxSub = args[3].GetSv(paramStack).ToInt32();
			}

			USv replacerRodv = null;

			// The replacer stays null when only the text and pattern are given.
			if (args.Count > 2) {
				replacerRodv = args[2].GetSv(paramStack);
			}

			Sputnik.LString.ULua.ULuaRet ret = UStringUtils.GSub(str1, pattern, maxSub, (object) replacerRodv, paramStack);
			stack.SetRetVar(ret.ToSv());

			ret.Dispose();
		}
	}

}

/*
 * Exposes the script function split, which works in one of two modes chosen by its second
 * argument. If that argument is a regex match node, or evaluates to an object of that type, the
 * string is split by the match's Matcher and exactly two arguments are required. Otherwise the
 * second argument is a delimiter, and an optional third argument picks how that delimiter is read.
 * Argument-count errors raise FunctionWrongParamCount and clear the return value.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncSplit : IUFunction {
		public string FunctionName { get { return "split"; } }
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
			// Only the lower bound is checked here, because the allowed count depends on the mode
			// chosen below.
			if (args.Count < 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			USv val = args[0].GetSv(paramStack);
			string str = val.ToString();

			// The argument node itself is tried as USpkRegexMatch first, then the object held by
			// its evaluated value; with fewer than two arguments the result is null, which selects
			// string mode.
			USpkRegexMatch regexMode = (args.Count < 2 ? null : (args[1] as USpkRegexMatch) ?? (args[1].GetSv(paramStack).GetObject<USpkRegexMatch>()));
			if (regexMode != null) {
				if (args.Count != 2) {
					stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params (In Regex Mode)", this.FunctionName);
					stack.ResetRetVar();
					return;
				}

				// The matcher is given the calling stack on each call, before the split runs.
				regexMode.Matcher.Stack = stack;
				stack.SetRetVar(((string)val).Split(regexMode.Matcher));
			} else {
				if (args.Count != 2 && args.Count != 3) {
					stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params (In String Mode)", this.FunctionName);
					stack.ResetRetVar();
					return;
				}
				USv delim = args[1].GetSv(paramStack);

				// A delimiter for which IsTrue is false splits the string into single characters,
				// so "abc" gives three elements: a, b and c.
				if (!delim.IsTrue()) {
					UAv seperate = new UAv();
					foreach (char c in str.ToCharArray()) {
						seperate.Push(new USv(c));
					}

					stack.SetRetVar(seperate);
				} else {
					// The mode defaults to 0. Mode 0 treats each character of the delimiter as a
					// separator, so ",;" passes ',' and ';'. Mode 1 uses the whole delimiter
					// string as one separator, mode 2 expects an array of delimiters, and any
					// other mode returns an empty array.
					int type = (args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0);
					switch (type) {
						case 0:
							stack.SetRetVar(UStringUtils.Split(str, delim.ToString().ToCharArray()));
							break;
						case 1:
							stack.SetRetVar(UStringUtils.Split(str, new string[] { delim.ToString() }));
							break;
						case 2: {
								// Mode 2 needs the delimiter to be an array; any other type gives
								// an empty array.
								if (delim.Type == USvType.Array) {
									stack.SetRetVar(str.Split(delim.GetArray()));
									break;
								}
								stack.SetRetVar(new UAv());
							}
							break;
						default: {
								stack.SetRetVar(new UAv());
								return;
							}
					}
				}
			}
		}
		#endregion
	}
}

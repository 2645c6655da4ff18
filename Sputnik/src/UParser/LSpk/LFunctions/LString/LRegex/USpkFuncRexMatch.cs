/*
 * Provides the script function rexmatch(subject, regex [, output]), which runs a regex match and
 * returns true or false. The regex can be an existing match operator, either the argument node
 * itself or an object held in its value. Otherwise a new operator is built from the argument's
 * string with an "m" prefix and compiled once. Captures go into the output array if one is given.
 * If not, they go into a fresh array that is then pushed into the script's regex capture store.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LRegex {

	public class USpkFuncRexMatch : LInterfaces.IUFunction {
		public USpkFuncRexMatch() {
		}

		public string FunctionName => "rexmatch";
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

			// The argument is first checked as a parse node, so a match operator written directly
			// in the call is used without being evaluated. Only after that is its value checked
			// for an attached match object.
			USpkRegexMatch matcher = (args[1] as USpkRegexMatch) ?? args[1].GetSv(paramStack).GetObject<USpkRegexMatch>();
			bool usedObject = true;

			if (matcher == null) {
				usedObject = false;
				
				string pattern = args[1].GetSv(paramStack).ToString();
				pattern = "m" + pattern;

				if (string.IsNullOrEmpty(pattern)) {
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid regex pattern", FunctionName);
					stack.ResetRetVar();
					return;
				}

				// A newly built matcher gets the stack before it compiles. A pattern that fails to
				// compile raises a wrong-type error and clears the return value.
				USpkRegexMatch newMatcher = new USpkRegexMatch(pattern) {
					Matcher = {
						Stack = stack
					}
				};

				if (!newMatcher.Matcher.Recompile()) {
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid regex pattern", FunctionName);
					stack.ResetRetVar();
					return;
				}

				matcher = newMatcher;
			}
			
			USv subjectRod = args[0].GetSv(paramStack);
			
			matcher.Matcher.Stack = stack;
			
			// A matcher that came from an object is recompiled on every call, after its stack has
			// been switched to the current one. A matcher built above was already compiled.
			if (usedObject) {
				matcher.Matcher.Recompile();
			}
			
			UAv outputArr;
			// A third argument that is not an array is turned into an array in place. Captures
			// written to it therefore stay in the caller's variable.
			if (args.Count >= 3) {
				USv outputRod = args[2].GetSv(paramStack);

				if (outputRod.Type != USvType.Array) {
					outputRod.SetValueArray();
				}

				outputArr = outputRod.GetArray();
			} else {
				outputArr = new UAv();
			}
			
			// reset all captures
			stack.Spk.WipeRegexCaptures(paramStack);
			
			bool match = matcher.Matcher.DoMatch(outputArr, subjectRod);

			// Captures are copied into the script's capture store only when no output array was
			// supplied. Either way, the earlier wipe has already cleared the previous captures.
			if (args.Count < 3) {
				stack.Spk.PushRegexCaptures(outputArr, paramStack);
			}

			stack.SetRetVar(match);
			
		}
	}

}

/*
 * Provides rexreplace(subject, regex [, third]), which runs a regex substitution on a copy of the
 * subject and returns that copy. The replace operator is found the same way rexmatch finds a match
 * operator: as the argument node, as an object in its value, or built from the string with an "s"
 * prefix and compiled. A third argument passes the count check, but it is never read.
 */
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LRegex {
	public class USpkFuncRexReplace : LInterfaces.IUFunction {
		public USpkFuncRexReplace() {
		}

		public string FunctionName => "rexreplace";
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

			// A replace operator written directly in the call takes precedence. After that comes
			// one stored as an object, for example one returned by rexref.
			USpkRegexReplace replacer = (args[1] as USpkRegexReplace) ?? args[1].GetSv(paramStack).GetObject<USpkRegexReplace>();
			bool usedObject = true;

			if (replacer == null) {
				usedObject = false;
				
				string pattern = args[1].GetSv(paramStack).ToString();
				pattern = "s" + pattern;

				if (string.IsNullOrEmpty(pattern)) {
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid regex pattern", FunctionName);
					stack.ResetRetVar();
					return;
				}

				// A new replacer is given the stack before it compiles. A compile failure raises a
				// wrong-type error.
				USpkRegexReplace newReplacer = new USpkRegexReplace(pattern) {
					Replacer = {
						Stack = stack
					}
				};

				if (!newReplacer.Replacer.Recompile()) {
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid regex pattern", FunctionName);
					stack.ResetRetVar();
					return;
				}
				
				replacer = newReplacer;
			}

			USv subjectRod = args[0].GetSv(paramStack);

			// we cannot modify the source string
			USv discoveredString = subjectRod.Clone();
			
			replacer.Replacer.Stack = stack;
			
			// A replacer that came from an object is recompiled on each call after being pointed
			// at the current stack.
			if (usedObject) {
				replacer.Replacer.Recompile();
			}

			// DoReplace changes the cloned value in place, and that clone is what gets returned.
			replacer.Replacer.DoReplace(discoveredString);

			stack.SetRetVar(discoveredString);
		}
	}

}

/*
 * Provides rexref, which returns a regex match or replace operator itself as an object instead of
 * running it. The object can then be held in a variable and passed to rexmatch or rexreplace,
 * which pick it up through GetObject.
 */
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LRegex {
	public class USpkFuncRexRef : LInterfaces.IUFunction {
		public USpkFuncRexRef() {
		}

		public string FunctionName => "rexref";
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
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// The argument is inspected as a parse node and is never evaluated with GetSv. Only an
			// operator written directly in the call is accepted.
			USpkComputable param = args[0];
			
			USpkRegexMatch asMatch = param as USpkRegexMatch;
			
			if (asMatch != null) {
				stack.SetRetVar((object) asMatch, true);
			} else {
				USpkRegexReplace asReplacer = param as USpkRegexReplace;
				if (asReplacer != null) {
					stack.SetRetVar((object) asReplacer, true);
				} else {
					// Any other argument raises a wrong-type error and clears the return value.
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a regex match/replace operator", FunctionName);
					stack.ResetRetVar();
				}
			}
		}
	}

}

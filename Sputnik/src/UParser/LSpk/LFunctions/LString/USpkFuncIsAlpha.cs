/*
 * Implements the script function isalpha: one argument is evaluated, turned into a string and
 * passed to UStringUtils.IsAlpha, whose boolean becomes the call's return value on the stack.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncIsAlpha : IUFunction {
        public USpkFuncIsAlpha() {
        }

        public string FunctionName { get { return "isalpha"; } }

        public bool IsFunction { get { return true; } }

        public USpkFunctionArgs FunctionArgs {
            get {
            return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        public bool IsFunctionDisposed {
            get;
            set;
        }
  
        public void FunctionDispose() {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Any count but one raises the error, then resets the return slot and returns before
            // the argument is evaluated.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The value is tested by its string form, so a non-string argument is checked as its
            // text.
            string str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.IsAlpha(str));
        }
    }
}

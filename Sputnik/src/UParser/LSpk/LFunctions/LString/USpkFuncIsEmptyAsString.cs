/*
 * Implements the script function isemptyasstring: it returns true when the string form of its
 * single argument is empty, whatever the argument's type, with no helper call.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncIsEmptyAsString : IUFunction {
        public USpkFuncIsEmptyAsString() {
        }

        public string FunctionName { get { return "isemptyasstring"; } }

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
            if(args.Count != 1) {
                // A wrong count raises the error, resets the return slot and returns.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv sv = args[0].GetSv(paramStack);

            // Only the text matters: a value of any type whose ToString gives an empty string
            // counts as empty, unlike isemptystring, which also demands the string type.
            stack.SetRetVar(sv.ToString() == "");
        }
    }
}

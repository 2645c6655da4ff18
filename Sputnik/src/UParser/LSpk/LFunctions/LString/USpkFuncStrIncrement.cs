/*
 * Implements the script function strincrement: the text of its single argument is passed to
 * UStringUtils.Increment and the result is stored as the return value with the true flag.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncStrIncrement : IUFunction {
        public USpkFuncStrIncrement() {
        }

        public string FunctionName { get { return "strincrement"; } }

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
            // Any count other than one raises the error, then the return slot is reset and the
            // method returns.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToString lets a value of any type, such as a number, be handed to Increment as text.
            string src = args[0].GetSv(paramStack).ToString();

            stack.SetRetVar(UStringUtils.Increment(src), true);
        }
    }
}

/*
 * Implements the script function strcompress: the text of its single argument goes through
 * UStringUtils.Compress and the result is stored as the return value, with the extra true flag.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncStrCompress : IUFunction {
        public USpkFuncStrCompress() {
        }

        public string FunctionName { get { return "strcompress"; } }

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
            // A wrong count raises the error, resets the return slot and returns without
            // evaluating the argument.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Any value type is converted to its string form first, so a number is compressed as
            // its text.
            string src = args[0].GetSv(paramStack).ToString();

            stack.SetRetVar(UStringUtils.Compress(src), true);
        }
    }
}

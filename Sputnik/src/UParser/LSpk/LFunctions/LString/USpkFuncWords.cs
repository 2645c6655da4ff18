/*
 * Implements the script function words: the string form of its single argument is passed to
 * UStringUtils.Words and that result becomes the return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncWords : IUFunction {
        public USpkFuncWords() {
        }

        public string FunctionName { get { return "words"; } }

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
            // evaluating anything.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The argument is evaluated on paramStack and turned into its string form.
            string src = args[0].GetSv(paramStack).ToString();

            // Unlike soundex, strcompress, strdup and strincrement, SetRetVar is called here
            // without a second argument of true.
            stack.SetRetVar(UStringUtils.Words(src));
        }
    }
}

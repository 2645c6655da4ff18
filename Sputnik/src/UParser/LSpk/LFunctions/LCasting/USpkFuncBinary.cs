/*
 * Provides the script function binary. Given exactly one argument, it evaluates it against the
 * parameter stack and returns the value's binary form. Any other count is reported as an error.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncBinary : IUFunction {
        public string FunctionName => "binary";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Zero arguments and two or more both fail this check. The error is raised through the
            // stack's handler, the return value is reset and no argument is evaluated.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            stack.SetRetVar(args[0].GetSv(paramStack).ToBinary());
        }
    }
}

/*
 * Converts the single argument of the script function short with ToInt16 and returns it as a long
 * script value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncShort : IUFunction {
        public string FunctionName => "short";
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
            // A wrong count is reported before any conversion is attempted.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // Widening to long keeps the sign, so results lie in -32768..32767. An Int16 of -1
            // comes back as -1 rather than 65535.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToInt16()));
        }
    }
}

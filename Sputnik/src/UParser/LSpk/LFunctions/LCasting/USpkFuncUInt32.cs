/*
 * Handles the script function uint32. One argument is converted with ToUInt32, widened to long and
 * returned in a new script value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncUInt32 : IUFunction {
        public string FunctionName => "uint32";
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
            // A missing or extra argument is reported, and the return value is reset instead.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // Every UInt32 can be represented as a long, so the stored number is non-negative and
            // at most 4294967295.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToUInt32()));
        }
    }
}

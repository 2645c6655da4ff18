/*
 * Provides the script function uint. Its one argument is converted with ToUInt32 and stored as a
 * long, the same path uint32 takes.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncUInt : IUFunction {
        public string FunctionName => "uint";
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
            // Zero arguments, or more than one, are refused.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // Every UInt32 fits in a long, so the widening cannot change the value. The result
            // lies in 0..4294967295; for example, 4294967295 stays 4294967295.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToUInt32()));
        }
    }
}

/*
 * Converts the single argument of the script function uint16 with ToUInt16 and returns it widened
 * to a long script value, as ushort also does.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncUInt16 : IUFunction {
        public string FunctionName => "uint16";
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
            // Any other count aborts early.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // The widening leaves the value unchanged, so results fall in 0..65535. A UInt16 of
            // 65535 is stored as the long 65535.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToUInt16()));
        }
    }
}

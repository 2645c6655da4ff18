/*
 * Runs the script function ushort. Its single argument goes through ToUInt16 and is widened to
 * long before being stored as the return value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncUShort : IUFunction {
        public string FunctionName => "ushort";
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
            // Wrong counts abort first.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // The widening cannot change the number, so results stay in 0..65535. For example, a
            // UInt16 of 300 is stored as the long 300.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToUInt16()));
        }
    }
}

/*
 * Registers the script function ascii, which takes a value, reads it as a string and encodes it to
 * bytes with UBinaryUtils. It then decodes those bytes back into a string, and that string becomes
 * the call's return value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncAscii : IUFunction {
        public string FunctionName => "ascii";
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
            // Only a count of zero is rejected here. With two or more arguments the first is used
            // and the rest are not read.
            if (!(args.Count > 0)) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            byte[] bin = UBinaryUtils.AsciiStringToBin((string)args[0].GetSv(paramStack));
            string retStr = UBinaryUtils.BinToAsciiString(bin);
            stack.SetRetVar(retStr, true);
        }
    }
}

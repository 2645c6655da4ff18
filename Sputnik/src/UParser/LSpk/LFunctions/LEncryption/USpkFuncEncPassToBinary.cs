/*
 * Implements encpasstobinary, which serializes a UCryptoPass with its ToBinary method and returns
 * the bytes as a byte string. It takes exactly one argument; a wrong count raises
 * FunctionWrongParamCount.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncPassToBinary : IUFunction
    {
        public string FunctionName => "encpasstobinary";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 param", FunctionName); return;
            }

            var p = args[0].GetSv(paramStack).GetObject<UCryptoPass>();
            // A null from GetObject and a disposed pass are treated alike: the call returns a
            // cleared value and raises no script error.
            if (p == null || p.IsDisposed) { stack.ResetRetVar(); return; }

            stack.SetRetVar(new Sputnik.LBinary.UByteString(p.ToBinary(), true));
        }
    }
}

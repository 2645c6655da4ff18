/*
 * Implements sign, which takes a UCryptoKey and a data value. It converts the data with ToBinary
 * and returns the bytes from UCrypto.Sign as a byte string. A null or disposed key clears the
 * return value before the data argument is evaluated.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncSign : IUFunction
    {
        public string FunctionName => "sign";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 2 params", FunctionName); return;
            }
            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            if (key == null || key.IsDisposed) { stack.ResetRetVar(); return; }

            // ToBinary means a string is signed as its binary form, so verify must later be given
            // the same bytes.
            var data = args[1].GetSv(paramStack).ToBinary();

            var enc = UCrypto.Sign(data.Data, key);
            stack.SetRetVar(new Sputnik.LBinary.UByteString(enc, true));
        }
    }
}

/*
 * Implements encrypt, which encrypts its second argument with the UCryptoKey in its first through
 * UCrypto.Encrypt. The data is converted with ToBinary, so strings and other values are encrypted
 * as their binary form. A null or disposed key, or a null result from Encrypt, clears the return
 * value without a script error.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncrypt : IUFunction
    {
        public string FunctionName => "encrypt";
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

            // The key is checked before this line, so a bad key means the second argument is never
            // evaluated.
            var data = args[1].GetSv(paramStack).ToBinary();

            var enc = UCrypto.Encrypt(data.Data, key);
            if (enc == null) { stack.ResetRetVar(); return; }

            stack.SetRetVar(new Sputnik.LBinary.UByteString(enc, true));
        }
    }
}

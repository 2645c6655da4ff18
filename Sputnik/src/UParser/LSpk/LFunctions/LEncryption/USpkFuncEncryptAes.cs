/*
 * Implements encryptaes, which encrypts its second argument, converted with ToBinary, using the
 * UCryptoPass in its first through UCrypto.AesEncrypt. The result is returned as a byte string.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncryptAes : IUFunction
    {
        public string FunctionName => "encryptaes";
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
            var pass = args[0].GetSv(paramStack).GetObject<UCryptoPass>();
            // As in encrypt, the pass is validated before the data argument is evaluated. A null
            // or disposed pass clears the return value.
            if (pass == null || pass.IsDisposed) { stack.ResetRetVar(); return; }

            var data = args[1].GetSv(paramStack).ToBinary();

            var enc = UCrypto.AesEncrypt(data.Data, pass);
            // A null result from AesEncrypt is reported the same way, as a cleared value with no
            // script error.
            if (enc == null) { stack.ResetRetVar(); return; }

            stack.SetRetVar(new Sputnik.LBinary.UByteString(enc, true));
        }
    }
}

/*
 * Implements encryptpass, which hands a UCryptoKey (first argument) and a UCryptoPass (second) to
 * UCrypto.EncryptPass. It returns the resulting bytes as a byte string. Unlike encrypt, no data
 * argument is read; the pass object itself is the input.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncryptPass : IUFunction
    {
        public string FunctionName => "encryptpass";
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
            var pass = args[1].GetSv(paramStack).GetObject<UCryptoPass>();
            // Both arguments are evaluated before either is checked. A null or disposed key or
            // pass clears the return value.
            if (key == null || key.IsDisposed || pass == null || pass.IsDisposed)
            { stack.ResetRetVar(); return; }

            var enc = UCrypto.EncryptPass(key, pass);
            // A null result from EncryptPass is likewise turned into a cleared value with no
            // script error.
            if (enc == null) { stack.ResetRetVar(); return; }

            stack.SetRetVar(new Sputnik.LBinary.UByteString(enc, true));
        }
    }
}

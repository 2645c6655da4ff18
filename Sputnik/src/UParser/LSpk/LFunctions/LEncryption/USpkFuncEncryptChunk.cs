/*
 * Implements encryptchunk, which passes a UCryptoKey, a UCryptoPass and binary data to
 * UCrypto.EncryptChunk and returns the bytes. With two arguments the pass is a new one from
 * UCryptoPass.New and the data is the second argument. With three, the pass comes from the second
 * argument and the data from the third.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncryptChunk : IUFunction
    {
        public string FunctionName => "encryptchunk";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2 && args.Count != 3)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 2 or 3 params", FunctionName); return;
            }

            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            var pass = args.Count == 2
                ? UCryptoPass.New
                : args[1].GetSv(paramStack).GetObject<UCryptoPass>();
            // The index picks the data slot: 1 for two arguments, 2 for three. Every argument is
            // evaluated here, before the key and pass are checked.
            var bin = args[args.Count == 2 ? 1 : 2].GetSv(paramStack).ToBinary();

            // A null or disposed key or pass clears the return value, and so does a null result
            // from EncryptChunk below.
            if (key == null || key.IsDisposed || pass == null || pass.IsDisposed)
            { stack.ResetRetVar(); return; }

            var enc = UCrypto.EncryptChunk(key, pass, bin.Data);
            if (enc == null) { stack.ResetRetVar(); return; }

            stack.SetRetVar(new Sputnik.LBinary.UByteString(enc, true));
        }
    }
}

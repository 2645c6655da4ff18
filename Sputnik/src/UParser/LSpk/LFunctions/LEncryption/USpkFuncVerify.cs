/*
 * Implements verify, which checks a signature against a message with a UCryptoKey through
 * UCrypto.Verify. Script arguments come in the order key, signature, message. Verify itself
 * receives the message first and the signature second.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncVerify : IUFunction
    {
        public string FunctionName => "verify";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 3)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 3 params", FunctionName); return;
            }
            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            if (key == null || key.IsDisposed) { stack.ResetRetVar(); return; }

            // Signature and message are both converted with ToBinary, so either may be given as a
            // string or a binary value.
            var signature = args[1].GetSv(paramStack).ToBinary();
            var msg = args[2].GetSv(paramStack).ToBinary();

            var pass = UCrypto.Verify(msg.Data, signature.Data, key);
            // The value from Verify is stored directly as the return value. A null or disposed key
            // instead gives a cleared value, not a result from Verify.
            stack.SetRetVar(pass);
        }
    }
}

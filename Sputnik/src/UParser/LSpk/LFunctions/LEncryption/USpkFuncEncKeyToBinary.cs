/*
 * Implements enckeytobinary, which returns the binary form of a UCryptoKey as a byte string. The
 * first argument must be a non-null, undisposed key. The optional second argument, read with
 * ToBool, asks for private parts. Making that request on a key without a private key clears the
 * return value instead of falling back to the public part.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncKeyToBinary : IUFunction
    {
        public string FunctionName => "enckeytobinary";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 or 2 params", FunctionName); return;
            }

            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            var incPriv = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            if (key == null || key.IsDisposed) { stack.ResetRetVar(); return; }
            if (incPriv && !key.ContainsPrivateKey()) { stack.ResetRetVar(); return; }

            // The incPriv flag goes straight to ToBinary, so private parts are written only when
            // asked for and present.
            stack.SetRetVar(new Sputnik.LBinary.UByteString(key.ToBinary(incPriv), true));
        }
    }
}

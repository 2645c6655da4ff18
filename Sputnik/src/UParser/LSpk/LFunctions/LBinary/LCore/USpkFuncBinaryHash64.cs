/*
 * Exposes binaryhash64: the single argument becomes a byte string through ToBinary, its GetHash64
 * value is computed and set as the return value on stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryHash64 : IUFunction
    {
        public USpkFuncBinaryHash64() { }

        public string FunctionName => "binaryhash64";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                // Wrong counts are reported to the handler and the return variable is reset before
                // the early return.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString pInput = args[0].GetSv(paramStack).ToBinary();
            // An unsigned ulong, so the full 64-bit range stays non-negative, unlike the signed
            // long from the checksum function.
            ulong pHashData = pInput.GetHash64();
            stack.SetRetVar(pHashData);
        }
    }
}

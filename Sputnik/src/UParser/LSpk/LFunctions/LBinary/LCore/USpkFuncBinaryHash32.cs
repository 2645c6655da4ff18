/*
 * Exposes binaryhash32: FunctionExecute converts its one argument to bytes with ToBinary, takes
 * GetHash32 of them and writes the result into stack's return variable.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryHash32 : IUFunction
    {
        public USpkFuncBinaryHash32() { }

        public string FunctionName => "binaryhash32";
        public bool IsFunction => true;
        /// <summary>
        /// Rebuilt empty on every read.
        /// </summary>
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
                // Any other count raises FunctionWrongParamCount through the handler and resets
                // the return variable.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString pInput = args[0].GetSv(paramStack).ToBinary();
            // Held as an unsigned uint, unlike the signed int of the checksum function, so it is
            // never negative here.
            uint pHashData = pInput.GetHash32();
            stack.SetRetVar(pHashData);
        }
    }
}

/*
 * Gives scripts binarycrc64: FunctionExecute evaluates its single argument on paramStack, turns it
 * into a byte string with ToBinary and writes GetCrc64's result into the return variable of stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryCrc64 : IUFunction
    {
        public USpkFuncBinaryCrc64() { }

        public string FunctionName => "binarycrc64";
        public bool IsFunction => true;
        /// <summary>
        /// A fresh, empty USpkFunctionArgs is built on every read; the arity is enforced in
        /// FunctionExecute instead.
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
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString pInput = args[0].GetSv(paramStack).ToBinary();
            // A signed long, so a checksum with its top bit set comes back negative.
            long pCrc64 = pInput.GetCrc64();
            stack.SetRetVar(pCrc64);
        }
    }
}

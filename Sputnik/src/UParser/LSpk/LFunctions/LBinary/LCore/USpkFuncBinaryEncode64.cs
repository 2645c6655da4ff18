/*
 * Exposes binaryencode64: FunctionExecute converts its one argument to a byte string with ToBinary
 * and sets the text from ToBase64 as stack's return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryEncode64 : IUFunction
    {
        public USpkFuncBinaryEncode64() { }

        public string FunctionName => "binaryencode64";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        /// <summary>
        /// Only FunctionDispose sets this; a second call to it returns early.
        /// </summary>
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
                // Wrong counts go to the handler as FunctionWrongParamCount and the return
                // variable is reset before returning.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Every argument, whatever it holds, is encoded through its ToBinary byte form.
            UByteString pInput = args[0].GetSv(paramStack).ToBinary();
            stack.SetRetVar(pInput.ToBase64());
        }
    }
}

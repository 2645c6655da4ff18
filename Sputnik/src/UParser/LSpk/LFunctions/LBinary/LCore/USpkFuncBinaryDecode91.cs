/*
 * Exposes binarydecode91: one argument is read from paramStack as text and decoded with
 * UByteString.FromBase91, and the byte string becomes the call's return value on stack.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryDecode91 : IUFunction
    {
        public USpkFuncBinaryDecode91() { }

        public string FunctionName => "binarydecode91";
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

        /// <summary>
        /// Returns a new empty USv for any index; the index and both stacks are ignored.
        /// </summary>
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

            // The argument is converted with ToString, so a non-string value is decoded from its
            // text form.
            string pInput = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UByteString.FromBase91(pInput));
        }
    }
}

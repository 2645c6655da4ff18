/*
 * Exposes binaryencodeuu: the first argument is converted to bytes with ToBinary and encoded with
 * ToUU, while an optional second argument decides the header flag passed to ToUU.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryEncodeUU: IUFunction
    {
        public USpkFuncBinaryEncodeUU() { }

        public string FunctionName => "binaryencodeuu";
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
            if (args.Count != 1 && args.Count != 2)
            {
                // Unlike the other encoders, two arguments are also accepted; zero or three raise
                // the error and reset the return variable.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString pInput = args[0].GetSv(paramStack).ToBinary();

            // No header by default: binaryencodeuu(data) calls ToUU(false), and when a second
            // argument is given it is converted with ToBool.
            bool pWithHeader = false;
            if (args.Count >= 2)
                pWithHeader = args[1].GetSv(paramStack).ToBool();

            stack.SetRetVar(pInput.ToUU(pWithHeader));
        }
    }
}

/*
 * Exposes UConvUtils.BinDec as the one-argument script function bindec. The argument is taken as
 * text, and BinDec's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToBin
{
    public class USpkFuncBinDec : IUFunction
    {
        #region IFunction members

        public USpkFuncBinDec() { }

        public string FunctionName
        {
            // Appears in the error message below through the %s placeholder.
            get { return "bindec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // Returns a newly built instance on every access.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Repeat dispose calls return here, and the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A wrong count raises FunctionWrongParamCount, resets the return value and leaves
            // without calling BinDec.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input stays a string here, while decbin reads its argument as a 64-bit integer.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UConvUtils.BinDec(str));
        }

        #endregion
    }
}

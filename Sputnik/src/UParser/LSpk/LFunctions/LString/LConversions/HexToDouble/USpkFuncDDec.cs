/*
 * Exposes UConvUtils.DDec as the one-argument script function ddec. The argument is read as text,
 * and DDec's result is set as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToDouble
{
    public class USpkFuncDDec : IUFunction
    {
        #region IFunction members

        public USpkFuncDDec() { }

        public string FunctionName
        {
            // Also used for %s in the parameter-count error below.
            get { return "ddec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is created on each read.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Repeat dispose calls return here; the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A wrong count raises the error and resets the return value, and the early return
            // keeps DDec from running.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input is coerced to a string, while dhex reads its argument with ToFloat.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UConvUtils.DDec(str));
        }

        #endregion
    }
}

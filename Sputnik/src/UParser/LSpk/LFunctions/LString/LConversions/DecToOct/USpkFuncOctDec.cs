/*
 * Exposes UConvUtils.OctDec as the one-argument script function octdec. The argument is read as a
 * string, and OctDec's result becomes the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToOct
{
    public class USpkFuncOctDec : IUFunction
    {
        #region IFunction members

        public USpkFuncOctDec() { }

        public string FunctionName
        {
            // Fills the %s in the FunctionWrongParamCount text below.
            get { return "octdec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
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
            // The same kind of new USv is returned for every index.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // With zero or several arguments the error is raised, the return value is reset, and
            // OctDec is not called.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The value is kept as text, while decoct coerces its argument with ToInt64.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UConvUtils.OctDec(str));
        }

        #endregion
    }
}

/*
 * Exposes UConvUtils.DecOct as the one-argument script function decoct. The argument is coerced
 * with ToInt64, and DecOct's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToOct
{
    public class USpkFuncDecOct : IUFunction
    {
        #region IFunction members

        public USpkFuncDecOct() { }

        public string FunctionName
        {
            // Also inserted for %s in the error message below.
            get { return "decoct"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is built on every read.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Disposing again returns here; no other state is touched.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A wrong count reports the error and resets the return value, and the early return
            // keeps DecOct from running.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Read as a signed 64-bit integer, unlike octdec, which takes its input as text.
            var v = args[0].GetSv(paramStack).ToInt64();
            stack.SetRetVar(UConvUtils.DecOct(v), true);
        }

        #endregion
    }
}

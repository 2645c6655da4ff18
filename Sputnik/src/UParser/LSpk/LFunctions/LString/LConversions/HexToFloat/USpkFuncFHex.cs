/*
 * Exposes UConvUtils.FHex as the one-argument script function fhex. The argument is coerced with
 * ToFloat, and FHex's result is set as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToFloat
{
    public class USpkFuncFHex : IUFunction
    {
        #region IFunction members

        public USpkFuncFHex() { }

        public string FunctionName
        {
            // Also placed into the parameter-count error below.
            get { return "fhex"; }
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
            // Repeat dispose calls return early; the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // The index is ignored, and a new USv is returned for every index.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Zero or several arguments report the error, reset the return value and leave before
            // FHex runs.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToFloat is the same coercion used by dhex.
            var v = args[0].GetSv(paramStack).ToFloat();
            stack.SetRetVar(UConvUtils.FHex(v), true);
        }

        #endregion
    }
}

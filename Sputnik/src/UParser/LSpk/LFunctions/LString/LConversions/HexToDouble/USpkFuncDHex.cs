/*
 * Exposes UConvUtils.DHex as the one-argument script function dhex. The argument is coerced with
 * ToFloat, and DHex's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToDouble
{
    public class USpkFuncDHex : IUFunction
    {
        #region IFunction members

        public USpkFuncDHex() { }

        public string FunctionName
        {
            // The name also fills %s in the error text below.
            get { return "dhex"; }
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
            // Disposing again returns here and changes nothing.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // Every index gets a new USv.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Zero or several arguments raise FunctionWrongParamCount; ResetRetVar and the return
            // keep DHex from running.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToFloat is the same coercion fhex uses, so both helpers receive the same numeric
            // value for the same argument.
            var v = args[0].GetSv(paramStack).ToFloat();
            stack.SetRetVar(UConvUtils.DHex(v), true);
        }

        #endregion
    }
}

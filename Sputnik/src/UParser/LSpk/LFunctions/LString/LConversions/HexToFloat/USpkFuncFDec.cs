/*
 * Exposes UConvUtils.FDec as the one-argument script function fdec. The argument is read as text,
 * and FDec's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToFloat
{
    public class USpkFuncFDec : IUFunction
    {
        #region IFunction members

        public USpkFuncFDec() { }

        public string FunctionName
        {
            // The %s in the parameter-count message is filled with this name.
            get { return "fdec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is built on each read, not cached.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Only the first dispose call sets the flag; later calls return here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A wrong count reports the error, resets the return value and returns before FDec is
            // called.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Kept as a string, while fhex coerces its input with ToFloat.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UConvUtils.FDec(str));
        }

        #endregion
    }
}

/*
 * Exposes UConvUtils.DecToRom as the one-argument script function decrom. The argument is coerced
 * to a 64-bit integer, and DecToRom's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToRom
{
    public class USpkFuncDecRom : IUFunction
    {
        #region IFunction members

        public USpkFuncDecRom() { }

        public string FunctionName
        {
            // The script name differs from the helper's name, DecToRom; it also fills %s in the
            // error text.
            get { return "decrom"; }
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
            // Only the first call sets the flag; repeat calls return here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A wrong count reports the error, resets the return value and returns before DecToRom
            // runs.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToInt64 gives a signed value, so zero or a negative number is passed to DecToRom as
            // it is.
            var v = args[0].GetSv(paramStack).ToInt64();
            stack.SetRetVar(UConvUtils.DecToRom(v), true);
        }

        #endregion
    }
}

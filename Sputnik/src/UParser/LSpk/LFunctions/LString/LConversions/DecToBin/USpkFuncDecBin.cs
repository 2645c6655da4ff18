/*
 * Exposes UConvUtils.DecBin as the one-argument script function decbin. The argument is coerced to
 * a 64-bit integer, and DecBin's result is set as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToBin
{
    public class USpkFuncDecBin : IUFunction
    {
        #region IFunction members

        public USpkFuncDecBin() { }

        public string FunctionName
        {
            // The %s in the parameter-count error is filled with this name.
            get { return "decbin"; }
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
            // Only the first call changes the flag; later calls return here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // The index is not consulted; every index gets a new USv.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // For zero or several arguments the error is raised and ResetRetVar runs, so DecBin is
            // skipped.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToInt64 gives a signed 64-bit value, so a negative number reaches DecBin as it is;
            // bindec reads its input as text instead.
            var v = args[0].GetSv(paramStack).ToInt64();
            stack.SetRetVar(UConvUtils.DecBin(v), true);
        }

        #endregion
    }
}

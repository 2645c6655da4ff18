/*
 * Exposes baseconv, which rewrites a number given as text from one base into another. It reads
 * exactly three arguments: the number as a string, then the source and target bases converted to
 * 32-bit integers. UMathUtils.BaseConv reports failure through an out flag, and its returned
 * string is then the error text.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncBaseConv : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "baseconv";
            }
        }

        public bool IsFunction
        {
            get
            {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                USpkFunctionArgs args = new();
                return args;
            }
        }

        public LEnums.UFunctionFlags FunctionFlags
        {
            get
            {
                return LEnums.UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 3)
            {
                stack.ResetRetVar();
                // Any count but three resets the return variable and raises the error before any
                // argument is read.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
                return;
            }

            string number = args[0].GetSv(paramStack).ToString();
            int fromBase = args[1].GetSv(paramStack).ToInt32();
            int toBase = args[2].GetSv(paramStack).ToInt32();

            string result;
            bool wasError;
            // One string serves both outcomes: the converted number when wasError is false, the
            // error message when it is true.
            result = UMathUtils.BaseConv(number, fromBase, toBase, out wasError);

            if (wasError)
            {
                // The message is placed after the function name in the raised exception and is
                // never set as the result.
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.Exception,
                    "%s() %s",
                        FunctionName,
                        result);
                return;
            }

            // Only reached on success; the converted text becomes the return value.
            stack.SetRetVar(result, true);
        }
    }
}

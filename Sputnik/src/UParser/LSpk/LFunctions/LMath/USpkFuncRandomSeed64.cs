/*
 * Exposes randomseed64, which takes no arguments and returns the unsigned 64-bit value produced by
 * UMathUtils.RandomSeedUInt64; passing any argument resets the return variable and raises a
 * wrong-parameter-count error instead.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomSeed64 : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "randomseed64";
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
                // A fresh, empty argument description is returned on each read.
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

            // Disposal is idempotent: only the first call sets the flag.
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any nonzero count fails, so randomseed64(1) raises an error rather than ignoring the
            // extra value.
            if (args.Count != 0)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                    UError.FunctionWrongParamCount,
                    "%s() requires 0 params",
                    FunctionName);
                return;
            }

            // Only reached with an empty argument list; the value goes straight to the return
            // variable.
            stack.SetRetVar(UMathUtils.RandomSeedUInt64());
        }
    }
}

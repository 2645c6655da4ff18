/*
 * Exposes randomseedbin, which takes one argument as a byte count and returns that many bytes from
 * UMathUtils.RandomSeedBytes wrapped in a UByteString. A count of zero or below returns an empty
 * byte string without calling the generator.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomSeedBin : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "randomseedbin";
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

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                // Any count but one resets the return variable and raises the error before the
                // size is read.
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                    UError.FunctionWrongParamCount,
                    "%s() requires 1 param",
                    FunctionName);
                return;
            }

            int seedSize = args[0].GetSv(paramStack).ToInt32();

            // Keeps zero and negative sizes away from the generator: randomseedbin(0) and
            // randomseedbin(-4) both return UByteString.Empty.
            if (seedSize <= 0)
            {
                stack.SetRetVar(UByteString.Empty);
                return;
            }
            // For randomseedbin(16) the generator is asked for 16 bytes, and the resulting array
            // is passed to UByteString together with true.
            stack.SetRetVar(new UByteString(UMathUtils.RandomSeedBytes(seedSize), true));
        }
    }
}

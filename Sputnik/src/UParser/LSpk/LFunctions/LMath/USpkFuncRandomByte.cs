/*
 * Exposes randombyte, which returns a random byte. Zero arguments call the generator with no
 * bound, one argument is passed as the maximum, and two are passed as the minimum and maximum. Any
 * other count resets the return variable and raises a wrong-parameter-count error. Each argument
 * is converted with ToByte before use.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomByte : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "randombyte";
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
            // A new default value is returned whatever the index.
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only 0, 1 or 2 arguments pass this check, so the default branch of the switch below
            // is reached only with zero arguments.
            if (args.Count != 0 &&
                args.Count != 1 &&
                args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                    UError.FunctionWrongParamCount,
                    "%s() requires 0, 1 or 2 params",
                    FunctionName);
                return;
            }

            switch (args.Count)
            {
                case 1:
                    {
                        // A single argument is the upper bound; how the bound is applied is left
                        // to UMathUtils.RandomByte.
                        byte max = args[0].GetSv(paramStack).ToByte();

                        byte result = UMathUtils.RandomByte(max);

                        stack.SetRetVar(result);
                        break;
                    }
                case 2:
                    {
                        // The first argument is the minimum and the second the maximum; each is
                        // converted separately with ToByte before the call.
                        byte min = args[0].GetSv(paramStack).ToByte();
                        byte max = args[1].GetSv(paramStack).ToByte();

                        byte result = UMathUtils.RandomByte(min, max);

                        stack.SetRetVar(result);
                        break;
                    }
                default:
                    {
                        // Zero arguments: no bound is passed, so the full range the generator
                        // chooses applies.
                        stack.SetRetVar(UMathUtils.RandomByte());
                        break;
                    }
            }
        }
    }
}

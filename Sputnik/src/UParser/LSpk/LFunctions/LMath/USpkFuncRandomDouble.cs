using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomDouble : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "randomdouble";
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
                        // to UMathUtils.RandomDouble.
                        double max = args[0].GetSv(paramStack).ToDouble();

                        double result = UMathUtils.RandomDouble(max);

                        stack.SetRetVar(result);
                        break;
                    }
                case 2:
                    {
                        double min = args[0].GetSv(paramStack).ToDouble();
                        double max = args[1].GetSv(paramStack).ToDouble();

                        double result = UMathUtils.RandomDouble(min, max);

                        stack.SetRetVar(result);
                        break;
                    }
                default:
                    {
                        // Zero arguments: no bound is passed, so the range the generator chooses
                        // applies.
                        stack.SetRetVar(UMathUtils.RandomDouble());
                        break;
                    }
            }
        }
    }
}

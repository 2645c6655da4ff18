/*
 * Implements the randomsbyte script function, which takes zero, one or two arguments. The argument
 * count picks the UMathUtils.RandomSByte overload: no bounds, a maximum only, or a minimum and a
 * maximum. Each bound is converted to sbyte before the call, and the generated value becomes the
 * return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomSByte : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "randomsbyte"; }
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
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every index gives a new empty value; optional arguments are handled by the count switch
        /// rather than by defaults.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Counts above two are rejected here, which leaves only 0, 1 and 2 for the switch.
            if (args.Count != 0 && args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 0, 1 or 2 params",
                                 FunctionName);
                return;
            }

            //get the param
            int cnt = args.Count;
            // Because the count is validated above, the default branch is reached only with zero
            // arguments.
            switch (cnt)
            {
                case 1: //randomsbyte(max)
                    {
                        // The single argument is the upper bound, converted with ToSByte before it
                        // is passed on.
                        sbyte maxValue = args[0].GetSv(paramStack).ToSByte();
                        sbyte someRandom = UMathUtils.RandomSByte(maxValue);
                        stack.SetRetVar(someRandom);
                    }
                    break;

                case 2: //randomsbyte(min, max)
                    {
                        // Argument order is minimum then maximum; both are converted with ToSByte,
                        // and their order is not checked here.
                        sbyte minValue = args[0].GetSv(paramStack).ToSByte();
                        sbyte maxValue = args[1].GetSv(paramStack).ToSByte();
                        sbyte someRandom = UMathUtils.RandomSByte(minValue, maxValue);
                        stack.SetRetVar(someRandom);
                    }
                    break;

                default: //randomsbyte()
                    stack.SetRetVar(UMathUtils.RandomSByte());
                    break;
            }
        }
        #endregion
    }
}

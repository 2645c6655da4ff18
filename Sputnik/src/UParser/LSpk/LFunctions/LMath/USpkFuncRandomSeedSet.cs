/*
 * Implements the randomseedset script function: it converts its one argument to a uint seed,
 * passes the seed to UMathUtils.RandomSeedSet, and returns true.
 */
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomSeedSet : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "randomseedset"; }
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

        /// <summary>
        /// Repeated calls are harmless; the method returns early once the flag is set.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is required; any other count resets the return variable and
            // raises a parameter-count error.
            if (args.Count != 1)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 1 param",
                                 FunctionName);
                return;
            }

            //get the param
            uint seed = args[0].GetSv(paramStack).ToUInt32();
            UMathUtils.RandomSeedSet(seed);

            // True is returned whenever RandomSeedSet returns normally.
            stack.SetRetVar(true);
        }
        #endregion
    }
}

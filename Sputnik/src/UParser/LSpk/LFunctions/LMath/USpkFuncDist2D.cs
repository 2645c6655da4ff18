/*
 * Implements the dist2d script function: the four arguments x0, y0, x1, y1 are converted to
 * double, and the value from UMathUtils.Distance2D becomes the return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncDist2D : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "dist2d"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        /// <summary>
        /// A new, empty argument description is built on every read of this property.
        /// </summary>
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

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count other than exactly four resets the return variable and reports a
            // parameter-count error.
            if (args.Count != 4)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 4 params",
                                 FunctionName);
                return;
            }

            double x0 = args[0].GetSv(paramStack).ToDouble();
            double y0 = args[1].GetSv(paramStack).ToDouble();
            double x1 = args[2].GetSv(paramStack).ToDouble();
            double y1 = args[3].GetSv(paramStack).ToDouble();

            double d = UMathUtils.Distance2D(x0, y0, x1, y1);

            //return
            stack.SetRetVar(d);
        }
        #endregion
    }
}

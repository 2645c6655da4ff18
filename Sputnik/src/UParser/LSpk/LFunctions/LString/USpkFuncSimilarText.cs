/*
 * The similartext script function compares the string forms of its first two arguments with
 * UStringUtils.SimilarText and returns that result. With a third argument it also writes the
 * computed percentage into that argument's USv, so the third argument acts as an output slot
 * rather than an input.
 */
#region

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncSimilarText : IUFunction
    {
        public USpkFuncSimilarText()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "similartext"; }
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
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Two or three arguments are accepted; any other count reports an error and resets the
            // return variable.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str1 = args[0].GetSv(paramStack).ToString();
            string str2 = args[1].GetSv(paramStack).ToString();

            // With three arguments the overload that yields the percent is used, and the return
            // value is set before the percent is written back.
            if (args.Count >= 3)
            {
                double percent;
                stack.SetRetVar(UStringUtils.SimilarText(str1, str2, out percent));

                // Store result percentage to the 3rd (reference) argument
                args[2].GetSv(paramStack).SetValueDouble(percent);
            }
            else
            {
                // With two arguments the overload without a percent output is called, and no
                // argument is modified.
                stack.SetRetVar(UStringUtils.SimilarText(str1, str2));
            }
        }

        #endregion
    }
}

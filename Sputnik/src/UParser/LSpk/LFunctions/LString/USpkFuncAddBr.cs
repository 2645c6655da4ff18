/*
 * Implements the script function addbr. It takes a string and an optional second value and returns
 * the string produced by UStringUtils.AddBr. With two arguments, the second is converted to a
 * boolean and passed as the extra encase parameter. Arguments are evaluated against paramStack,
 * and the result is stored as the return value on stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAddBr : IUFunction
    {
        #region Public Props

        public string FunctionName => "addbr";

        public bool IsFunction => true;

        /// <summary>
        /// A new, empty argument descriptor is built each time this property is read.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        #endregion

        #region Public Methods

        public void FunctionDispose()
        {
            // Disposing twice is harmless because the only effect is setting the flag.
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Any count other than 1 or 2 raises FunctionWrongParamCount, clears the return value
            // and returns before any argument is evaluated.
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            switch (args.Count)
            {
                case 1:
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.AddBr(str), true);
                    break;
                case 2:
                    // The second argument is evaluated only here; whatever ToBool yields selects
                    // the value of encase in the two-parameter overload.
                    var encase = args[1].GetSv(paramStack).ToBool();
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.AddBr(str, encase), true);
                    break;
            }
        }
        #endregion

    }
}

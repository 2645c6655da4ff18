using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncIsValidDigit : IUFunction
    {
        #region Public Props

        public string FunctionName => "isvaliddigit";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        #endregion

        #region Public Methods

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Each index yields a fresh default USv; the arguments are ignored.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly two arguments are required; other counts raise the parameter-count error and
            // clear the return value.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            var str = args[0].GetSv(paramStack).ToString();
            var digits = args[1].GetSv(paramStack).ToInt32();
            stack.SetRetVar(Sputnik.LUtils.UStringUtils.IsValidDigit(str, digits));
        }
        #endregion
    }
}

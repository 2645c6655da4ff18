using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncIsCharOf : IUFunction
    {
        #region Public Props

        public string FunctionName => "ischarof";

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
        /// Each index yields a fresh default USv; none of the parameters are used.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly two arguments are accepted; any other count raises FunctionWrongParamCount
            // and leaves a reset return value.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // Arguments are evaluated in order, the first before the second, each against
            // paramStack.
            var str = args[0].GetSv(paramStack).ToString();
            var value = args[1].GetSv(paramStack).ToString();
            stack.SetRetVar(Sputnik.LUtils.UStringUtils.IsCharOf(str, value));
        }
        #endregion
    }
}

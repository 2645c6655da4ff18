using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncTrimStart : IUFunction
    {
        #region Public Props

        public string FunctionName => "trimstart";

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
        /// Each index yields a new default USv; none of the parameters are used.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Only one or two arguments pass; others raise FunctionWrongParamCount and reset the
            // return value before returning.
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            switch (args.Count)
            {
                case 1:
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.TrimStart(str), true);
                    break;
                case 2:
                    // Each character of the second argument becomes one array element, so "-+"
                    // becomes ['-', '+'].
                    var charList = args[1].GetSv(paramStack).ToString().ToCharArray();
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.TrimStart(str, charList), true);
                    break;
            }
        }
        #endregion
    }
}

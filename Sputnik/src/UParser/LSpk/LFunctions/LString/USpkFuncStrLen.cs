using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncStrLen : IUFunction
    {
        #region Public Props

        public string FunctionName => "strlen";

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

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Four or more arguments, or none, raise FunctionWrongParamCount and reset the return
            // value.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            // exact is false unless a second argument is present and converts to true; the &&
            // means that argument is not evaluated when it is absent.
            var exact = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            var adjust = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;

            // For example, "hello" with adjust 2 gives 5 - 2 = 3; a negative adjust raises the
            // result, and nothing here keeps it from going below zero.
            var len = (str.Length) - adjust;
            stack.SetRetVar(exact ? Sputnik.LUtils.UStringUtils.StrLen(str, adjust) : len);
        }
        #endregion
    }
}

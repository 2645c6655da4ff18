using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncRevHex : IUFunction
    {
        #region Public Props

        public string FunctionName => "revhex";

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
            // One or two arguments are accepted; anything else raises the parameter-count error
            // and resets the return value.
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            // The second argument is evaluated only if it is present; otherwise the marker falls
            // back to 0.
            var marker = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
            stack.SetRetVar(Sputnik.LUtils.UStringUtils.RevHex(str, marker), true);
        }
        #endregion
    }
}

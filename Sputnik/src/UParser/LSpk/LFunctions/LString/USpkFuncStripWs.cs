using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncStripWs : IUFunction
    {
        #region Public Props

        public string FunctionName => "stripws";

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
            // Two or three arguments are required; any other count raises the error and resets the
            // return value.
            if (args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            // An empty subject resets the return value rather than setting an empty string, and
            // the flags and list arguments are never evaluated.
            if (str.Length == 0)
            {
                stack.ResetRetVar();
                return;
            }

            // The second argument is narrowed to a byte and then cast to UStripWsFlags, so only
            // what ToByte produces reaches the enum.
            var flags = (UStripWsFlags)args[1].GetSv(paramStack).ToByte();
            // Without a third argument, null is passed as the list; with one, its characters are
            // split out, so "ab" becomes ['a', 'b'].
            var charList = args.Count >= 3 ? args[2].GetSv(paramStack).ToString().ToCharArray() : null;

            var result = Sputnik.LUtils.UStringUtils.StripWhitespace(str, flags, charList);
            stack.SetRetVar(result, true);
        }
        #endregion
    }
}

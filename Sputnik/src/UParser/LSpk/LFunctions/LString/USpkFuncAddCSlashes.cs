using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncAddCSlashes : IUFunction
    {
        #region Public Props

        public string FunctionName => "addcslashes";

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
        /// Each index yields a new default USv; the index and both stacks are not consulted.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly two arguments are required; otherwise the error is raised, the return value
            // is cleared and nothing else runs.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            var charList = args[1].GetSv(paramStack).ToString();

            // The lengths are captured once and passed to the utility explicitly along with the
            // strings.
            var lenStr = str.Length;
            var lenCmp = charList.Length;
            // An empty subject returns an empty string and is checked before the list, so ("",
            // "abc") yields "".
            if (lenStr == 0){
                stack.SetRetVar("");
                return;
            }
            // An empty list returns the subject unchanged, so ("abc", "") yields "abc".
            if (lenCmp == 0){
                stack.SetRetVar(str);
                return;
            }

            stack.SetRetVar(Sputnik.LUtils.UStringUtils.AddCSlashes(str, lenStr, charList, lenCmp), true);
        }

        #endregion

    }
}

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncStrDecompress : IUFunction
    {
        #region Public Props

        public string FunctionName => "strdecompress";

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
        /// Each index yields a new default USv regardless of the stacks passed in.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Only a count of exactly one passes; otherwise the error is raised and the return
            // value is reset.
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(Sputnik.LUtils.UStringUtils.Decompress(str), true);
        }
        #endregion

    }

}

/*
 * Wraps UStringUtils.Encode64 as the one-argument script function encode64. The argument is read
 * as text, given to Encode64, and the result becomes the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base64
{
    public class USpkFuncEncode64 : IUFunction
    {
        #region IFunction members

        public USpkFuncEncode64() { }

        public string FunctionName
        {
            // Also substituted for %s in the FunctionWrongParamCount message, so the error always
            // names this function.
            get { return "encode64"; }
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
            // Disposing twice is harmless: the second call stops here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // The index is ignored; every request gets a new USv.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // With zero or several arguments the error is raised, the return value is reset, and
            // Encode64 is skipped.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Non-string values are converted to text before Encode64 sees them.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.Encode64(str), true);
        }

        #endregion
    }
}

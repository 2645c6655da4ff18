/*
 * Exposes UStringUtils.TextToSeconds as the one-argument script function strtosec. The argument is
 * read as text, and TextToSeconds's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.SecToStr
{
    public class USpkFuncStrToSec : IUFunction
    {
        #region IFunction members

        public USpkFuncStrToSec() { }

        public string FunctionName
        {
            // The same name is inserted into the parameter-count error below.
            get { return "strtosec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // Built anew on each access.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Repeat dispose calls return here; the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // With zero or several arguments the error is raised and the return value reset, so
            // TextToSeconds is not reached.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // A non-string argument is turned into text before parsing; sectostr takes its seconds
            // with ToUInt64.
            var str = args[0].GetSv(paramStack).ToString();
            var v = UStringUtils.TextToSeconds(str);
            stack.SetRetVar(v);
        }

        #endregion
    }
}

/*
 * Wraps UStringUtils.Encode65536 as the one-argument script function encode65536. The argument is
 * read as a string, passed to Encode65536, and whatever comes back is set as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base65536
{
    public class USpkFuncEncode65536 : IUFunction
    {
        #region IFunction members

        public USpkFuncEncode65536() { }

        public string FunctionName
        {
            // This name is also placed into the parameter-count error text below.
            get { return "encode65536"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // Each read of this property builds a new instance.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // A second dispose call stops here, leaving the flag set.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // A call such as encode65536() or one with two arguments reports the error; the reset
            // and return then skip the conversion.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // A numeric argument is passed in its string form.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.Encode65536(str), true);
        }

        #endregion
    }
}

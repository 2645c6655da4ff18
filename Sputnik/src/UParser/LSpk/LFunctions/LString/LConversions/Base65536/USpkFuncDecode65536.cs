/*
 * Wraps UStringUtils.Decode65536 as the one-argument script function decode65536. The argument is
 * turned into a string, passed to Decode65536, and the result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base65536
{
    public class USpkFuncDecode65536 : IUFunction
    {
        #region IFunction members

        public USpkFuncDecode65536() { }

        public string FunctionName
        {
            get { return "decode65536"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new USpkFunctionArgs is built on each read rather than cached.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // The flag makes repeat calls return early; nothing else is released.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // One fresh USv serves every index.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // For a wrong count, ResetRetVar and the early return keep Decode65536 from running if
            // ThrowException returns.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // GetSv evaluates the argument against paramStack, and ToString turns any value into
            // text.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.Decode65536(str), true);
        }

        #endregion
    }
}

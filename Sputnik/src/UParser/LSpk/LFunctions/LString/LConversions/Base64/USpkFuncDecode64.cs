/*
 * Wraps UStringUtils.Decode64 as the one-argument script function decode64. It reads the argument
 * as text, passes it on with the flag false, and stores the result as the return value on stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base64
{
    public class USpkFuncDecode64 : IUFunction
    {
        #region IFunction members

        public USpkFuncDecode64() { }

        public string FunctionName
        {
            // The same name fills the %s in the parameter-count error below, so renaming it also
            // changes that message.
            get { return "decode64"; }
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
            // Calls after the first return here, and the flag is the only state this class keeps.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count but one is reported; ResetRetVar and the return stop Decode64 from running
            // if ThrowException hands control back.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // A number or other non-string value reaches Decode64 in its string form.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.Decode64(str, false), true);
        }

        #endregion
    }
}

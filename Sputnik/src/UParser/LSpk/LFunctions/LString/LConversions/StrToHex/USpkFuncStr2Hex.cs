/*
 * Exposes UConvUtils.Str2Hex as the script function str2hex. It takes a string and an optional
 * flag that defaults to false, and Str2Hex's result becomes the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.StrToHex
{
    public class USpkFuncStr2Hex : IUFunction
    {
        #region IFunction members

        public USpkFuncStr2Hex() { }

        public string FunctionName
        {
            // Inserted for %s in the parameter-count error below.
            get { return "str2hex"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // Returns a newly created instance on each access.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Disposing again stops here; the flag is the only state.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Zero or three-plus arguments report FunctionWrongParamCount and reset the return
            // value, so Str2Hex is not called.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Any value is coerced to text first, so a number is passed in its string form.
            var str = args[0].GetSv(paramStack).ToString();
            // Missing second argument means false; a present one goes through ToBool, matching
            // hex2str's handling of the same flag.
            var asBinary = (args.Count >= 2) ? args[1].GetSv(paramStack).ToBool() : false;
            stack.SetRetVar(UConvUtils.Str2Hex(str, asBinary));
        }

        #endregion
    }
}

/*
 * Exposes UConvUtils.Hex2Str as the script function hex2str. It takes a string and an optional
 * flag that defaults to false, and Hex2Str's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.StrToHex
{
    public class USpkFuncHex2Str : IUFunction
    {
        #region IFunction members

        public USpkFuncHex2Str() { }

        public string FunctionName
        {
            // Also fills %s in the error message below.
            get { return "hex2str"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // A new instance is built on every read.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Only the first dispose call sets the flag; later calls return here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // One or two arguments pass this check; otherwise the error is raised, the return
            // value is reset, and Hex2Str is skipped.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            // With one argument the flag is false; with two, the second argument is coerced with
            // ToBool, so hex2str(s, 1) passes whatever ToBool yields for 1.
            var asBinary = (args.Count >= 2) ? args[1].GetSv(paramStack).ToBool() : false;
            // str2hex passes its flag to Str2Hex in the same way.
            stack.SetRetVar(UConvUtils.Hex2Str(str, asBinary));
        }

        #endregion
    }
}

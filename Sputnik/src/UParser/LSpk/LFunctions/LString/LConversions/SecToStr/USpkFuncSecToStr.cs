/*
 * Exposes UStringUtils.SecondsToText and SecondsToTextLong as the script function sectostr. The
 * first argument is a count of seconds, and an optional second argument chooses the long
 * formatter; the chosen formatter's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.SecToStr
{
    public class USpkFuncSecToStr : IUFunction
    {
        #region IFunction members

        public USpkFuncSecToStr() { }

        public string FunctionName
        {
            // Fills %s in the message for a wrong argument count.
            get { return "sectostr"; }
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
            // Second and later dispose calls return here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only one or two arguments pass; any other count resets the return value and returns
            // without formatting.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToUInt64 gives an unsigned 64-bit count, so the helpers never receive a negative
            // number.
            var seconds = args[0].GetSv(paramStack).ToUInt64();
            // Defaults to false with one argument: sectostr(90) calls SecondsToText(90), and
            // sectostr(90, true) calls SecondsToTextLong(90).
            var useLongFormat = (args.Count >= 2)? args[1].GetSv(paramStack).ToBool(): false;

            var str = (useLongFormat == false) ? UStringUtils.SecondsToText(seconds) : UStringUtils.SecondsToTextLong(seconds);
            stack.SetRetVar(str, true);
        }

        #endregion
    }
}

/*
 * Exposes the script function date, which formats either the current time or a given time through
 * UFormatTime. The format string and the optional time go into Format. The result is a formatted
 * string, a keyed array of date parts, or an error that is raised as a warning. A formatter is
 * created and disposed on every call, so no state carries over between calls.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// date(format)
    /// Formats the time
    ///
    /// date(format, time)
    /// Formats the time from unix time
    /// </summary>
    public class USpkFuncDate : IUFunction
    {
        public USpkFuncDate()
        {
        }

        public string FunctionName => "date";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Zero or three or more arguments fail here, so both arguments below are read only
            // when present.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string format = args.Count >= 1 ? (string)args[0].GetSv(paramStack) : "";
            // The time is read as an unsigned 64-bit number, and with one argument it stays 0.
            ulong time = args.Count >= 2 ? (ulong)args[1].GetSv(paramStack).ToUInt64() : 0;
            // hasTime, not the value of time, tells Format whether a time was given, so an
            // explicit time of 0 is not the same as no time at all.
            bool hasTime = args.Count >= 2;

            UFormatTime formatTime = new UFormatTime("");
            UFormatTimeRet ret = formatTime.Format(format, time, hasTime);
            // Dispose runs before ret is examined, and everything below is read only from ret.
            formatTime.Dispose();

            // The return value is cleared first, then Format's error text is raised as a warning.
            // The text is passed as an argument to a plain %s format rather than used as the
            // format itself.
            if (!ret.IsValid)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.Warning, "%s", ret.Error);
                return;
            }

            // When Format reports an array, ten parts are copied from DateArray into a fresh
            // script array under fixed keys, msec through isdst.
            if (ret.IsArray)
            {
                USv sv = new USv();
                sv.SetValueArray();
                UAv array = sv.GetArray();
                array.Set("msec", ret.DateArray[UFormatTimeRetType.MSec]);
                array.Set("sec", ret.DateArray[UFormatTimeRetType.Sec]);
                array.Set("min", ret.DateArray[UFormatTimeRetType.Min]);
                array.Set("hour", ret.DateArray[UFormatTimeRetType.Hour]);
                array.Set("day", ret.DateArray[UFormatTimeRetType.Day]);
                array.Set("month", ret.DateArray[UFormatTimeRetType.Month]);
                array.Set("year", ret.DateArray[UFormatTimeRetType.Year]);
                array.Set("wday", ret.DateArray[UFormatTimeRetType.WDay]);
                array.Set("yday", ret.DateArray[UFormatTimeRetType.YDay]);
                array.Set("isdst", ret.DateArray[UFormatTimeRetType.IsDst]);
                stack.SetRetVar(sv);
            }
            else
            {
                // Otherwise the single formatted string is the result.
                stack.SetRetVar(ret.FormattedDate, true);
            }
        }
    }
}

/*
 * Exposes the script function timefromunix. It reads one unsigned 64-bit unix time, builds a
 * UCalendarDate with FromUnixTime, and returns that date's ticks. This is the reverse of
 * timetounix. A wrong argument count raises an error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// timefromunix(unix)
    /// Converts unix time to app time
    /// </summary>
    public class USpkFuncTimeFromUnix : IUFunction
    {
        public USpkFuncTimeFromUnix()
        {
        }

        public string FunctionName => "timefromunix";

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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The argument is converted with ToUInt64 before it reaches FromUnixTime.
            ulong unixtime = args[0].GetSv(paramStack).ToUInt64();

            UCalendarDate calendarTime = UCalendarDate.FromUnixTime(unixtime);

            // The result is returned in ticks, not in unix units, so it matches what time()
            // returns.
            stack.SetRetVar(calendarTime.ToTicks());
        }
    }
}

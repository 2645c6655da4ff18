/*
 * Exposes the script function timetounix. It reads one value as ticks, builds a UCalendarDate with
 * FromTicks, and returns its ToUnixTime value. This is the reverse of timefromunix. A wrong
 * argument count raises an error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// timetounix(unix)
    /// Converts app time to unix time
    /// </summary>
    public class USpkFuncTimeToUnix : IUFunction
    {
        public USpkFuncTimeToUnix()
        {
        }

        public string FunctionName => "timetounix";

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

            // The argument is read as unsigned 64-bit ticks, the unit that time() returns.
            ulong ticks = args[0].GetSv(paramStack).ToUInt64();

            UCalendarDate calendarTime = UCalendarDate.FromTicks(ticks);

            // The result is in unix units, which timefromunix accepts to get ticks back.
            stack.SetRetVar(calendarTime.ToUnixTime());
        }
    }
}

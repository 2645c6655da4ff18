/*
 * Exposes the script function timegmtdelta. It reads one value as ticks, builds a UCalendarDate
 * with FromTicks, and returns that date's GMT delta as a signed number. Any argument count other
 * than one raises an error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// timegmtdelta(unixtime)
    /// Gets the gmt delta, returns user zone difference from GMT.
    /// </summary>
    public class USpkFuncTimeGmtDelta : IUFunction
    {
        public USpkFuncTimeGmtDelta()
        {
        }

        public string FunctionName => "timegmtdelta";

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

            // The argument is treated as ticks, the unit that time() returns, and is passed to
            // FromTicks.
            ulong ticks = args[0].GetSv(paramStack).ToUInt64();

            UCalendarDate calendarDate = UCalendarDate.FromTicks(ticks);

            // The delta is returned signed, so zones behind GMT give a negative number of seconds.
            ulong value = calendarDate.GetGmtDelta();
            // The cast keeps the same 64 bits, so a delta held as 2^64 - 3600 comes out as -3600.
            stack.SetRetVar((long)value);
        }
    }
}

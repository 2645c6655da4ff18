/*
 * Exposes the script function timetobinary. It reads one value as ticks, builds a UCalendarDate
 * with FromTicks, and returns that date's ToBinary bytes as a byte string. The result is what
 * timefrombinary expects as input. A wrong argument count raises an error and clears the return
 * value.
 */
using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    ///  timetobinary(unix)
    ///  Converts a time to binary time string
    /// </summary>
    public class USpkFuncTimeToBinary : IUFunction
    {
        public USpkFuncTimeToBinary()
        {
        }

        public string FunctionName => "timetobinary";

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

            // The input is ticks, the unit returned by time() and timefrombinary.
            ulong ticks = args[0].GetSv(paramStack).ToUInt64();

            UCalendarDate calendarTime = UCalendarDate.FromTicks(ticks);

            // The bytes from ToBinary are wrapped in a UByteString so the script receives them as
            // a binary string.
            stack.SetRetVar(new UByteString(calendarTime.ToBinary(), true));
        }
    }
}

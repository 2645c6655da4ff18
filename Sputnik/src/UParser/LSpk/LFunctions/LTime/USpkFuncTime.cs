/*
 * Exposes the script function time, which returns ticks for the current calendar date or for a
 * date described by a script array. UFormatTimeRet.FromSv parses the array into the same result
 * shape that date fills. The static Time overloads then build a UCalendarDate from it and convert
 * that to ticks. A non-array argument or a failed parse falls back to the current time without
 * raising an error.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// time()
    /// Gets the current time as ticks or builds it from an array with time features.
    /// </summary>
    public class USpkFuncTime : IUFunction
    {
        public USpkFuncTime()
        {
        }

        public string FunctionName => "time";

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
            // time()
            // time(array $array)

            if (args.Count < 0 || args.Count > 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            switch (args.Count)
            {
                case 0:
                {
                    stack.SetRetVar(Time());
                    break;
                }
                case 1:
                {
                    USv arg0 = args[0].GetSv(paramStack);

                    // A non-array argument is not an error: time(5) returns the same as time().
                    if (arg0.Type != USvType.Array)
                    {
                        stack.SetRetVar(Time());
                        break;
                    }

                    UFormatTimeRet date = UFormatTimeRet.FromSv(arg0);

                    // A parse that is invalid, or that does not come back as an array, also falls
                    // back to the current time.
                    if (!date.IsValid || !date.IsArray)
                    {
                        stack.SetRetVar(Time());
                        break;
                    }

                    stack.SetRetVar(Time(date));
                    break;
                }
                default:
                    return;
            }
        }

        /// <summary>
        /// Current calendar date converted to ticks; every fallback in this file comes through
        /// here.
        /// </summary>
        public static ulong Time()
        {
            return UCalendarDate.GetCalendarDateNow().ToTicks();
        }

        /// <summary>
        /// Builds a UCalendarDate from the parsed parts and returns its ticks. The validity check
        /// is repeated so the method also works when called directly with any UFormatTimeRet.
        /// </summary>
        public static ulong Time(UFormatTimeRet date)
        {
            if (!date.IsValid || !date.IsArray)
                return UCalendarDate.GetCalendarDateNow().ToTicks();

            // Each part is narrowed to a 16-bit short. The wday, yday and isdst entries are never
            // read.
            short ms = date.DateArray[UFormatTimeRetType.MSec].ToInt16();
            short sec = date.DateArray[UFormatTimeRetType.Sec].ToInt16();
            short min = date.DateArray[UFormatTimeRetType.Min].ToInt16();
            short hour = date.DateArray[UFormatTimeRetType.Hour].ToInt16();
            short day = date.DateArray[UFormatTimeRetType.Day].ToInt16();
            short mon = date.DateArray[UFormatTimeRetType.Month].ToInt16();
            short year = date.DateArray[UFormatTimeRetType.Year].ToInt16();

            // The weekday is recomputed from year, month and day rather than taken from the array,
            // so a wrong wday in the input has no effect.
            UCalendarDate calendarDate = new UCalendarDate
            {
                Millisecond = ms,
                Second = sec,
                Minute = min,
                Hour = hour,
                Day = day,
                Month = mon,
                Year = year,
                WeekDay = (short)UDateTime.CalculateWeekDay((ushort)year, (ushort)mon, (ushort)day)
            };

            // ToTicks gives the same unit as the bare Time() overload, so both paths of the script
            // function return comparable values.
            ulong unixTime = calendarDate.ToTicks();

            return unixTime;
        }
    }
}

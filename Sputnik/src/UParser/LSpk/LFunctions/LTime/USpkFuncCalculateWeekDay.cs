/*
 * Exposes the script function calculateweekday. It takes exactly three arguments, reads each as an
 * unsigned 32-bit number, and returns the weekday number that UDateTime.CalculateWeekDay gives for
 * them. Any other argument count raises a wrong-param-count error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// calculateweekday(day, mon, year)
    /// Calculates the weekday
    /// </summary>
    public class USpkFuncCalculateWeekDay : IUFunction
    {
        public USpkFuncCalculateWeekDay()
        {
        }

        public string FunctionName => "calculateweekday";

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
            if (args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The script passes day, month, year; CalculateWeekDay takes year, month, day.
            uint day = args[0].GetSv(paramStack).ToUInt32();
            uint mon = args[1].GetSv(paramStack).ToUInt32();
            uint year = args[2].GetSv(paramStack).ToUInt32();

            // Nothing here checks ranges, so a month of 13 or a day of 0 goes straight to
            // CalculateWeekDay and its result is returned unchanged.
            uint wDay = UDateTime.CalculateWeekDay(year, mon, day);

            // The weekday comes back to the script as an unsigned number, in whatever numbering
            // CalculateWeekDay uses.
            stack.SetRetVar(wDay);
        }
    }
}

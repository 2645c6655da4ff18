/*
 * Exposes the script function timeisvalid. It reads one value as ticks, rebuilds a UCalendarDate
 * with FromTicks, and returns that date's IsValid result as a boolean. A wrong argument count
 * raises an error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// timeisvalid(unixtime)
    /// Gets if ticks is a valid date.
    /// </summary>
    public class USpkFuncTimeIsValid : IUFunction
    {
        public USpkFuncTimeIsValid()
        {
        }

        public string FunctionName => "timeisvalid";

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

            UCalendarDate calendarDate = UCalendarDate.FromTicks(ticks);

            // Validity is judged on the date rebuilt from the ticks, not on the raw number itself.
            bool value = calendarDate.IsValid();
            stack.SetRetVar(value);
        }
    }
}

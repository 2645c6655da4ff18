/*
 * Implements timeaddmonths. It turns the first argument into a UCalendarDate through FromTicks,
 * applies AddMonths with the second argument, and returns the result converted back to ticks. Any
 * count other than two raises FunctionWrongParamCount and clears the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncTimeAddMonths : IUFunction
    {
        public USpkFuncTimeAddMonths()
        {
        }

        public string FunctionName
        {
            get { return "timeaddmonths"; }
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

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            ulong timestamp = args[0].GetSv(paramStack).ToUInt64();
            // The amount is signed 64-bit, so negative values reach AddMonths unchanged; the
            // timestamp is unsigned.
            long addAmount = args[1].GetSv(paramStack).ToInt64();

            // Ticks go in and ticks come out, so the result can be passed straight into another
            // timeadd call.
            UCalendarDate date = UCalendarDate.FromTicks(timestamp);
            ulong ts = date.AddMonths(addAmount).ToTicks();
            stack.SetRetVar(ts);
        }
    }
}

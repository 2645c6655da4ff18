/*
 * Exposes two script functions that convert between ticks and a stamp of year, seconds and
 * milliseconds held by UDateTimeStamp. timetostamp splits ticks into a script array with the keys
 * year, sec and msec. stamptotime accepts that same array, or the three parts as separate
 * arguments, and returns ticks. Both paths of stamptotime build the stamp the same way.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// timetostamp(unixtime)
    /// Converts unix time to custom year format (16bit ushort) entire sec (today), entire ms (today).
    /// </summary>
    public class USpkFuncTimeToStamp : IUFunction
    {
        public USpkFuncTimeToStamp()
        {
        }

        public string FunctionName => "timetostamp";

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

            // The argument is read as unsigned 64-bit ticks before UDateTimeStamp.FromTicks splits
            // it.
            ulong ticks = args[0].GetSv(paramStack).ToUInt64();

            UDateTimeStamp dateTimeStamp = UDateTimeStamp.FromTicks(ticks);

            // A fresh script array is built to hold the three parts of the stamp.
            USv sv = new USv();
            sv.SetValueArray();
            UAv ret = sv.GetArray();
            // Each part is widened to long before it is stored, so the script sees plain signed
            // integers whatever the field types are.
            ret.Set("year", new USv((long)dateTimeStamp.Year));
            ret.Set("sec", new USv((long)dateTimeStamp.Seconds));
            ret.Set("msec", new USv((long)dateTimeStamp.Milliseconds));

            stack.SetRetVar(sv);
        }
    }

    /// <summary>
    /// stamptotime(stampArray)
    /// stamptotime(year, seconds, milliseconds)
    /// Converts custom year format (16bit ushort) entire seconds, entire ms to unix time.
    /// </summary>
    public class USpkFuncStampToTime : IUFunction
    {
        /// <summary>
        /// stamptotime reverses timetostamp: it takes the same three parts and returns ticks.
        /// </summary>
        public USpkFuncStampToTime()
        {
        }

        public string FunctionName => "stamptotime";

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
            // Only 1 or 3 arguments pass, so the switch below needs no default branch.
            if (args.Count != 1 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            int paramCount = args.Count;

            switch (paramCount)
            {
                case 1:
                {
                    // The single argument is read as an array carrying the keys year, sec and
                    // msec, as written by timetostamp.
                    USv sv = args[0].GetSv(paramStack);
                    UAv array = sv.GetArray();

                    // year and msec are narrowed to 16 bits and sec to 32 bits, matching the
                    // constructor's parameter types; a year of 70000 would not survive ToUInt16
                    // unchanged.
                    ushort year = array.Get("year").ToUInt16();
                    uint sec = array.Get("sec").ToUInt32();
                    ushort ms = array.Get("msec").ToUInt16();

                    // The constructor takes year, milliseconds and seconds in that order, which
                    // differs from the year, sec, msec order of the array keys.
                    UDateTimeStamp dateTimeStamp = new UDateTimeStamp(year, ms, sec);

                    stack.SetRetVar(dateTimeStamp.ToTicks());
                    break;
                }
                case 3:
                {
                    // The three-argument form takes year, seconds and milliseconds in that order.
                    ushort year = args[0].GetSv(paramStack).ToUInt16();
                    uint sec = args[1].GetSv(paramStack).ToUInt32();
                    ushort ms = args[2].GetSv(paramStack).ToUInt16();

                    // The parts are reordered to year, ms, sec for the constructor, exactly as in
                    // the array branch.
                    UDateTimeStamp dateTimeStamp = new UDateTimeStamp(year, ms, sec);

                    stack.SetRetVar(dateTimeStamp.ToTicks());

                    break;
                }
            }
        }
    }
}

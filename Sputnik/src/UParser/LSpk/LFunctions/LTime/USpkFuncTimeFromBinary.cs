/*
 * Exposes the script function timefrombinary. It reads its one argument as binary bytes, rebuilds
 * a UCalendarDate from those bytes with FromBinary, and returns that date's ticks. This reverses
 * timetobinary, which produces bytes with ToBinary. Any argument count other than one raises an
 * error and clears the return value.
 */
using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    ///  timefrombinary(btime)
    ///  Converts a time from a binary time string
    /// </summary>
    public class USpkFuncTimeFromBinary : IUFunction
    {
        public USpkFuncTimeFromBinary()
        {
        }

        public string FunctionName => "timefrombinary";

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

            // ToBinary turns the script value into a UByteString, and only its Data bytes are
            // used.
            UByteString binary = args[0].GetSv(paramStack).ToBinary();

            UCalendarDate calenarTime = UCalendarDate.FromBinary(binary.Data);

            // The result uses the same tick unit as time(), so it can be fed to the other time
            // functions.
            stack.SetRetVar(calenarTime.ToTicks());
        }
    }
}

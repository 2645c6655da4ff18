/*
 * Implements timetobinarystamp. It reads the first argument as an unsigned 64-bit tick count,
 * builds a UDateTimeStamp from it, and returns the stamp's ToBinary bytes wrapped in a
 * UByteString. Its steps run in the reverse order of timefrombinarystamp, which calls FromBinary
 * and then ToTicks. Exactly one argument is required; otherwise FunctionWrongParamCount is raised
 * and the return value is cleared.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncTimeToBinaryStamp : IUFunction
    {
        public USpkFuncTimeToBinaryStamp()
        {
        }

        public string FunctionName
        {
            get { return "timetobinarystamp"; }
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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            ulong timestamp = args[0].GetSv(paramStack).ToUInt64();

            UDateTimeStamp date = UDateTimeStamp.FromTicks(timestamp);
            // These bytes are the form timefrombinarystamp reads back through UByteString.Data and
            // FromBinary.
            stack.SetRetVar(new Sputnik.LBinary.UByteString(date.ToBinary(), true));
        }
    }
}

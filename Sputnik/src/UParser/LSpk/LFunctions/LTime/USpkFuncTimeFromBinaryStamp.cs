/*
 * Implements timefrombinarystamp, which mirrors timetobinarystamp. It takes the first argument as
 * a binary string, builds a UDateTimeStamp from its raw bytes with FromBinary, and returns that
 * stamp as ticks. Exactly one argument is required; otherwise FunctionWrongParamCount is raised
 * and the return value is cleared.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncTimeFromBinaryStamp : IUFunction
    {
        public USpkFuncTimeFromBinaryStamp()
        {
        }

        public string FunctionName
        {
            get { return "timefrombinarystamp"; }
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

            // The Data bytes of this UByteString are handed to FromBinary as given, with no length
            // check in this method.
            Sputnik.LBinary.UByteString datastr = args[0].GetSv(paramStack).ToBinary();

            UDateTimeStamp date = UDateTimeStamp.FromBinary(datastr.Data);
            stack.SetRetVar(date.ToTicks());
        }
    }
}

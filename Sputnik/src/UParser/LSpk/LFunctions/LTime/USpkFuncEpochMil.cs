/*
 * Exposes the script function epochmil, the millisecond form of epoch. With no arguments it
 * returns UDateTime.EpochMil(); with one argument it passes that argument, read as an unsigned
 * 64-bit number, to EpochMil as an offset. Any other count raises a wrong-param-count error and
 * clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// epochmil()
    /// Gets the time in unix milliseconds from somer epoch.
    ///
    /// epochmil(offsetMilliSec)
    /// Gets the time in unix miliseconds from somer epoch with offset
    /// </summary>
    public class USpkFuncEpochMil : IUFunction
    {
        public USpkFuncEpochMil()
        {
        }

        public string FunctionName => "epochmil";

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
            // Only counts 0 and 1 produce a value; every other count lands in default.
            switch (args.Count)
            {
                case 0:
                    stack.SetRetVar(UDateTime.EpochMil());
                    break;
                case 1:
                    // The offset is taken in milliseconds here, so an offset of 1000 shifts the
                    // result by the same amount that an offset of 1 shifts epoch.
                    stack.SetRetVar(UDateTime.EpochMil(args[0].GetSv(paramStack).ToUInt64()));
                    break;
                default:
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                    stack.ResetRetVar();
                    break;
            }
        }
    }
}

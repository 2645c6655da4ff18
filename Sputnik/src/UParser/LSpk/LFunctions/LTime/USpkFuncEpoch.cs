/*
 * Exposes the script function epoch. With no arguments it returns UDateTime.Epoch(); with one
 * argument it returns UDateTime.Epoch(offset), reading the offset as an unsigned 64-bit number.
 * Two or more arguments raise a wrong-param-count error and clear the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// epoch()
    /// Gets the time in unix seconds from somer epoch.
    ///
    /// epoch(offsetSec)
    /// Gets the time in unix seconds from somer epoch with offset
    /// </summary>
    public class USpkFuncEpoch : IUFunction
    {
        public USpkFuncEpoch()
        {
        }

        public string FunctionName => "epoch";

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
            // The switch covers every argument count, so each call either sets or resets the
            // return value.
            switch (args.Count)
            {
                case 0:
                    stack.SetRetVar(UDateTime.Epoch());
                    break;
                case 1:
                    // The offset goes through ToUInt64, so its meaning follows that conversion;
                    // the value is handed to Epoch as is.
                    stack.SetRetVar(UDateTime.Epoch(args[0].GetSv(paramStack).ToUInt64()));
                    break;
                default:
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                    stack.ResetRetVar();
                    break;
            }
        }
    }
}

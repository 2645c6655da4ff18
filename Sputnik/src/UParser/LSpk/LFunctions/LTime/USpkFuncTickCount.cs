/*
 * Exposes the script function tickcount, which returns elapsed milliseconds from
 * UDateTime.TickCount. With no arguments it takes the plain count; with one argument it reads a
 * signed 64-bit value and passes it to the TickCount overload. Any other argument count raises a
 * wrong-param-count error and clears the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// tickcount()
    /// Gets the elapsed milllis from program start. Increases forever.
    ///
    /// tickcount(unixtime)
    /// Gets the elapsed milllis from program start. Until to date.
    /// </summary>
    public class USpkFuncTickCount : IUFunction
    {
        public USpkFuncTickCount()
        {
        }

        public string FunctionName => "tickcount";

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
            // Each branch of the switch ends by setting or resetting the return value.
            switch (args.Count)
            {
                case 0:
                    stack.SetRetVar(UDateTime.TickCount());
                    break;
                case 1:
                    // Unlike epoch and epochmil, the argument is converted with ToInt64, so a
                    // negative script number reaches TickCount as a negative value.
                    stack.SetRetVar(UDateTime.TickCount(args[0].GetSv(paramStack).ToInt64()));
                    break;
                default:
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                    stack.ResetRetVar();
                    break;
            }
        }
    }
}

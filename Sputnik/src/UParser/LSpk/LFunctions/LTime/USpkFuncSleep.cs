/*
 * Exposes the script function sleep, which blocks the running script through UDateTime.Sleep. A
 * bare call waits one millisecond; a call with one argument waits that many milliseconds. No
 * branch sets a return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    /// <summary>
    /// sleep()
    /// Pauses the script for a millisecond.
    ///
    /// sleep(millisec)
    /// Pauses the script for x millis.
    /// </summary>
    public class USpkFuncSleep : IUFunction
    {
        public USpkFuncSleep()
        {
        }

        public string FunctionName => "sleep";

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
            // Only zero or one argument is accepted; anything else raises a wrong-param-count
            // error before any wait.
            if (args.Count != 0 && args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                return;
            }
            
            if (args.Count == 0)
            {
                // A bare call still waits 1 ms instead of returning at once.
                UDateTime.Sleep(1);
            }
            else
            {
                // The duration is read as a 32-bit int, so an argument of 2500 pauses for 2.5
                // seconds.
                int milliSec = args[0].GetSv(paramStack).ToInt32();

                UDateTime.Sleep(milliSec);
            }
        }
    }
}

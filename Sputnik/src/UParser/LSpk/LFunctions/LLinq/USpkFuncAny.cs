/*
 * Exposes a script function named any that takes exactly two arguments and passes them unchanged,
 * with SpkLinqType.Any, to USpkLinq.Process, which works on the stack's return value. Apart from
 * the disposed flag the instance keeps no state, and FunctionDispose only sets that flag.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk.LLinq;

namespace Sputnik.UParser.LSpk.LFunctions.LLinq
{
    /// <summary>
    /// Perform linq-like any in arrays
    /// </summary>
    public class USpkFuncAny : IUFunction
    {
        /// <summary>
        /// perform linq-like any in arrays
        /// </summary>
        public USpkFuncAny() { }
        public string FunctionName => "any";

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

        public void FunctionExecute(USpkComputableList args, UStack paramStack,
            UStack stack)
        {
            // Any count other than two reports FunctionWrongParamCount through the handler and
            // then resets the return value, so Process is not reached with a wrong number of
            // arguments.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 2 params",
                    FunctionName);
                stack.ResetRetVar();
                return;
            }

            USpkLinq.Process(SpkLinqType.Any, args,
                paramStack, stack);
        }
    }
}

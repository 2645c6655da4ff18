/*
 * Exposes a script function named concat that needs at least two arguments and passes the whole
 * list, however long, with SpkLinqType.Concat, to USpkLinq.Process, which works on the stack's
 * return value. Apart from the disposed flag the instance keeps no state.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk.LLinq;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LLinq
{
    /// <summary>
    /// Perform linq-like concat in arrays
    /// </summary>
    public class USpkFuncConcat : IUFunction
    {
        /// <summary>
        /// Perform linq-like concat in arrays
        /// </summary>
        public USpkFuncConcat() { }
        public string FunctionName => "concat";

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
            // Only fewer than two arguments are rejected, so two, three or ten arguments are all
            // forwarded; on rejection the error is reported and the return value is reset.
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires at least 2 params",
                    FunctionName);
                stack.ResetRetVar();
                return;
            }

            USpkLinq.Process(SpkLinqType.Concat, args,
                paramStack, stack);
        }
    }
}

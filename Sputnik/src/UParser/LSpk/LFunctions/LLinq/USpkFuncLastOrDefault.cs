/*
 * Exposes a script function named lastordefault that runs the same SpkLinqType.Last processing as
 * last and, when that leaves a return value of Null type, replaces it with the third argument. All
 * three arguments are passed to USpkLinq.Process.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk.LLinq;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LLinq
{
    /// <summary>
    /// Perform linq-like last or default in arrays
    /// </summary>
    public class USpkFuncLastOrDefault : IUFunction
    {
        /// <summary>
        /// Perform linq-like last or default in arrays
        /// </summary>
        public USpkFuncLastOrDefault() { }
        public string FunctionName => "lastordefault";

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
            // Exactly three arguments are required; any other count reports the error and resets
            // the return value.
            if (args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 3 params",
                    FunctionName);
                stack.ResetRetVar();
                return;
            }

            USpkLinq.Process(SpkLinqType.Last, args, paramStack, stack);

            // The third argument is only evaluated when the result is Null, e.g. no match leaves
            // Null and the script receives args[2] instead.
            if (stack.GetRetVar().Type is USvType.Null)
                stack.SetRetVar(args[2].GetSv(paramStack));
        }
    }
}

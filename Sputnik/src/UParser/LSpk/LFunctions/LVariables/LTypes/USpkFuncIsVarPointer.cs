/*
 * Implements the script function isvarpointer. For exactly one argument it returns true when the
 * value's Type is IntPtr or UIntPtr, so it accepts either pointer type that isvarintptr or
 * isvaruintptr accepts on its own.
 */
using System;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarPointer : IUFunction
    {
        public USpkFuncIsVarPointer()
        {
        }

        public string FunctionName => "isvarpointer";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Disposal only records the flag, guarded against repeats.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// No defaults are declared, so any index gives a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count other than one is reported through the handler, and the return value is
            // reset.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);
            // The type is read once and compared against both pointer tags; any other tag gives
            // false.
            var argType = arg0.Type;
            stack.SetRetVar((argType == USvType.IntPtr || argType == USvType.UIntPtr));
        }
    }
}

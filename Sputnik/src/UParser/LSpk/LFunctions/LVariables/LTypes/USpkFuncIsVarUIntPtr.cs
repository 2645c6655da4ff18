/*
 * Implements the script function isvaruintptr. For exactly one argument it returns true only when
 * the value's Type is USvType.UIntPtr. An IntPtr value gives false here; isvarpointer accepts
 * both.
 */
using System;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarUIntPtr : IUFunction
    {
        public USpkFuncIsVarUIntPtr()
        {
        }

        public string FunctionName => "isvaruintptr";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Disposal just sets the flag, and the guard makes later calls return early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every index returns a new empty USv, since no defaults exist.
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
            // Only the exact UIntPtr tag matches.
            stack.SetRetVar((arg0.Type == USvType.UIntPtr));
        }
    }
}

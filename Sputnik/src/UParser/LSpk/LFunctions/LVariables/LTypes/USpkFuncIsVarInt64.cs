/*
 * Implements the script function isvarint64. For exactly one argument it returns true only when
 * the value's Type is USvType.Int64. Other integer types give false, even when their value would
 * fit in an Int64.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarInt64 : IUFunction
    {
        public USpkFuncIsVarInt64()
        {
        }

        public string FunctionName => "isvarint64";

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
        /// No defaults are declared, so any index returns a fresh empty USv.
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
            // The decision reads only the Type tag.
            stack.SetRetVar((arg0.Type == USvType.Int64));
        }
    }
}

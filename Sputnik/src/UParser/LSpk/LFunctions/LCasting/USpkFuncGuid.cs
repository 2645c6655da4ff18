/*
 * Backs the script function guid. With no argument it returns a newly generated UGuid. With one
 * argument it converts that value to a UGuid, choosing the conversion by the value's type.
 */
using System;
using System.Collections.Generic;

using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LMath;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncGuid : IUFunction {
        public string FunctionName => "guid";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Zero or one argument is accepted. Two or more are reported as a wrong parameter
            // count, and the return value is reset.
            if (args.Count != 0 && args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 0 or 1 param");
                stack.ResetRetVar();
                return;
            }

            if (args.Count == 0) {
                stack.SetRetVar(UGuid.New(), true);
                return;
            }

            USv sv = args[0].GetSv(paramStack);
            switch (sv.Type) {
                // Undefined and null both map to UGuid.Zero() rather than failing.
                case USvType.Undefined:
                case USvType.Null:
                    stack.SetRetVar(UGuid.Zero(), true);
                    break;
                case USvType.Binary:
                    // Binary values pass their raw bytes to the UGuid constructor. Every other
                    // type, numbers included, is turned into text first and given to the string
                    // constructor.
                    stack.SetRetVar(new UGuid((IList<byte>)sv.ToBinary().Data), true);
                    break;
                default:
                    stack.SetRetVar(new UGuid(sv.ToString()), true);
                    break;
            }
        }
    }
}

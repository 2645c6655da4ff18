/*
 * Implements the script function isvar. It takes a value, a type name and an optional inheritance
 * flag. It returns whatever UTypeUtils.IsTypeAssignableFrom decides for that value and name. No
 * type test of its own runs first, so values of any kind are passed straight through.
 */
using System;
using Sputnik.LUtils;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVar : IUFunction
    {
        public USpkFuncIsVar()
        {
        }

        public string FunctionName => "isvar";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Disposal only sets the flag, and the early return makes a second call do nothing.
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only two or three arguments are accepted. Any other count is reported through the
            // stack's handler, and the return value is reset before leaving.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);
            // The && short-circuits, so args[2] is only indexed on a three-argument call. With two
            // arguments the flag stays false, which makes the check exact.
            bool checkInheritance = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            string typeToCheck = args[1].GetSv(paramStack).ToString();
            // Both the original and the lowercased spelling of the type name are handed on,
            // leaving the choice between them to IsTypeAssignableFrom.
            string typeToCheckLc = typeToCheck.ToLower();

            // The last parameter is strict: an exact match unless inherited types are asked for.
            bool isAssignable = UTypeUtils.IsTypeAssignableFrom(arg0, typeToCheckLc, typeToCheck, !checkInheritance);
            stack.SetRetVar(isAssignable);
        }
    }
}

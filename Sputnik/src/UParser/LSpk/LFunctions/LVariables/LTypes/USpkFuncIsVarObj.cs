/*
 * Implements the script function isvarobj. With one argument it returns whether the value's Type
 * is Object. With a type name, and optionally an inheritance flag, it first rejects any non-Object
 * value. For an Object value it then asks UTypeUtils.IsTypeAssignableFrom, with the same arguments
 * isvar passes.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarObj : IUFunction
    {
        public USpkFuncIsVarObj()
        {
        }

        public string FunctionName => "isvarobj";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Disposal only sets the flag; repeated calls return at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// No defaults exist, so every index returns a fresh empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // One, two or three arguments are allowed. Other counts are reported and the return
            // value is reset.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);

            if (args.Count >= 2)
            {
                // The Object check comes before IsTypeAssignableFrom, so a non-object value gives
                // false here even where isvar might give true.
                if (arg0.Type != USvType.Object)
                {
                    stack.SetRetVar(false);
                    return;
                }
                
                // The && short-circuits, so args[2] is only read when present. Without it the flag
                // is false and the strict argument becomes true, which asks for an exact match.
                bool checkInheritance = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
                string typeToCheck = args[1].GetSv(paramStack).ToString();
                string typeToCheckLc = typeToCheck.ToLower();

                // The last parameter is strict: an exact match unless inherited types are asked for.
                bool isAssignable = UTypeUtils.IsTypeAssignableFrom(arg0, typeToCheckLc, typeToCheck, !checkInheritance);
                stack.SetRetVar(isAssignable);
                return;
            }

            // The one-argument form checks the Type tag alone.
            stack.SetRetVar(arg0.Type == USvType.Object);
        }
    }
}

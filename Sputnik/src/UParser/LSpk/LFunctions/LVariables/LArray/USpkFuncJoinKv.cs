/*
 * Implements joinkv(array, orderedGlue = "", notOrderedGlue = ""). UAv.JoinHash builds one string
 * from the array using the two glue strings, and that string is returned. Any count outside one to
 * three raises a script error and clears the return value. A first argument that is not an array
 * yields an empty string.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncJoinKv : IUFunction
    {
        public USpkFuncJoinKv() { }

        public string FunctionName { get { return "joinkv"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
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
            // The count is checked before any argument is evaluated, so a rejected call evaluates
            // none of them.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            };

            // A value that is not an array joins to an empty string.
            var array = args[0].GetSv(paramStack).GetArray();
            if (array == null)
            {
                stack.SetRetVar(String.Empty, true);
                return;
            }
            // Each glue falls back to an empty string when its argument is missing. For example,
            // joinkv(a, "=") passes "=" and "" to JoinHash.
            var orderedGlue = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : String.Empty;
            var notOrderedGlue = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : String.Empty;

            stack.SetRetVar(array.JoinHash(orderedGlue, notOrderedGlue), true);
        }
    }
}

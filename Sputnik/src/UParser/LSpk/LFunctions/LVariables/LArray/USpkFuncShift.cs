/*
 * Implements shift(array). UAv.Shift removes the first element, Order is then called on the same
 * array, and a clone of the removed value is returned. A non-array argument, or a shift that hands
 * back a null value, clears the return value. Exactly one argument is required.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncShift : IUFunction
    {
        public USpkFuncShift() { }

        public string FunctionName { get { return "shift"; } }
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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var v = args[0].GetSv(paramStack);
            if (v.Type == USvType.Array)
            {
                var array = v.GetArray();
                USv value;
                // Shift reports the removed value through its out parameter. A null here is
                // handled below as nothing to return.
                array.Shift(out value);
                // Order runs even when Shift produced no value.
                array.Order();
                if (value != null)
                {
                    stack.SetRetVar(value.Clone());
                    return;
                }
            }
            
            // This line is reached both for a non-array argument and for a null removed value.
            stack.ResetRetVar();
        }
    }
}

/*
 * Implements push(var, value, ...). UAv.PopulateArray appends every argument after the first to
 * the first argument's array in AppendEq mode, and the size value that PopulateArray reports is
 * returned. Fewer than two arguments raise a script error and clear the return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncPush : IUFunction
    {
        public USpkFuncPush() { }

        public string FunctionName { get { return "push"; } }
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
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var v = args[0].GetSv(paramStack);

            // A first argument that is not an array is converted with SetValueArray on the same
            // USv. The values are then appended to that converted value.
            if (v.Type != USvType.Array)
                v.SetValueArray();

            // GetSubList(1) yields the arguments from the second onward. The using block disposes
            // that sub-list after PopulateArray has run.
            using (var mycl = args.GetSubList(1))
            {
                var size = v.GetArray().PopulateArray(mycl, UOperationType.AppendEq, paramStack, false, 0);
                stack.SetRetVar(size);
            }
        }
    }
}

/*
 * Implements unshift(var, value, ...). It works like push, but PopulateArray runs in AppendBackEq
 * mode with the arguments after the first, and its returned size is the result. Fewer than two
 * arguments raise a script error. A non-array first argument is converted with SetValueArray
 * before the values are added.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncUnshift : IUFunction
    {
        public USpkFuncUnshift() { }

        public string FunctionName { get { return "unshift"; } }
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

            if (v.Type != USvType.Array)
                v.SetValueArray();

            // The sub-list starts at the second argument and is disposed once PopulateArray
            // returns.
            using (var mycl = args.GetSubList(1))
            {
                // AppendBackEq is the only difference from push, which uses AppendEq with the same
                // other arguments.
                var size = v.GetArray().PopulateArray(mycl, UOperationType.AppendBackEq, paramStack, false, 0);
                stack.SetRetVar(size);
            }
        }
    }
}

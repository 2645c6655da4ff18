/*
 * Implements range(from, to[, step]). The evaluated arguments are handed to UArrayUtils.Range, and
 * whatever it builds is returned. The two-argument form uses the overload that takes no step. Any
 * other argument count raises a script error and clears the return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncRange : IUFunction
    {
        public USpkFuncRange() { }

        public string FunctionName { get { return "range"; } }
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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // from and to are evaluated in argument order before the switch, for both forms. step
            // is evaluated only in the three-argument case.
            var from = args[0].GetSv(paramStack);
            var to = args[1].GetSv(paramStack);

            // The count is already known to be 2 or 3 here, so these two cases cover every call
            // that reaches the switch.
            switch(args.Count)
            {
            // range (from, to)
            case 2:
                stack.SetRetVar(UArrayUtils.Range(from, to));
                break;

            // range (from, to, step)
            case 3:
                var step = args[2].GetSv(paramStack);
                stack.SetRetVar(UArrayUtils.Range(from, to, step));
                break;
            }
        }
    }
}

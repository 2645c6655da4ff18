/*
 * Runs the script function class by building a cast expression and then executing it. The cast's
 * target type is the identifier class, and its operand is the evaluated argument.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting {
    public class USpkFuncClass : IUFunction {
        public string FunctionName => "class";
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
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
                stack.ResetRetVar();
                return;
            }

            // The cast node is initialised before it runs, and it runs on the caller's stack, not
            // the parameter stack. This method sets no return value itself, so the result is
            // whatever the cast's execution leaves.
            USpkCast toCast = new USpkCast(new USpkIdentifier("class"), new USpkSvLink(args[0].GetSv(paramStack)));
            toCast.Init();
            toCast.Execute(stack);
        }
    }
}

/*
 * Implements callfuncarray, which runs a function object with arguments taken from a script array.
 * The first argument is the function object or an [owner, function object] pair, and the second
 * argument is the array. Validation matches callfunc: a non-class owner or an unusable function
 * object is an error. Execution matches callarray: the call runs against this call's own stack
 * unless an owner supplies its stack, and the result is written straight to this call's stack.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncCallFuncArray : IUFunction {
        public USpkFuncCallFuncArray() { }

        public string FunctionName { get { return "callfuncarray"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed) {
                return;
            }

            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Gives an empty value for every index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }
        

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly two arguments are required; any other count clears the return value and
            // reports an error.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv funcName = args[0].GetSv(paramStack);
            // The second argument's array elements become the call's arguments.
            UAv newCallParams = args[1].GetSv(paramStack).GetArray();

            using (USpkComputableList newList = new USpkComputableList(newCallParams)) {
                // The plain form runs on this call's own stack; the pair form switches to the
                // owner's stack below.
                UStack execStack = stack;
                IUFunction func = null;
                if(funcName.Type == USvType.Array) {
                    UAv funcAv = funcName.GetArray();
                    IUClass owner = funcAv.Get("0").GetObject<IUClass>();
                    func = funcAv.Get("1").GetObject<IUFunction>();
                    if (owner == null || !owner.IsClass()) {
                        stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
                        stack.ResetRetVar();
                        return;
                    }

                    execStack = owner.GetStack();
                } else {
                    func = funcName.GetObject<IUFunction>();
                }

                // A null object, one whose IsFunction is false, or one already disposed all give
                // the same wrong-type error.
                if (func == null || !func.IsFunction || func.IsFunctionDisposed) {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a function", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                USpkCall call = new USpkCall(func, newList);
                // execStack supplies @this; the result goes to this call's own stack, not the
                // owner's.
                call.Execute(execStack, stack);
            }
        }
    }
}

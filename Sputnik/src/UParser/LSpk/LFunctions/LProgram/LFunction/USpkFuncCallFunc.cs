/*
 * Implements callfunc, which runs a function object instead of looking a function up by name, and
 * forwards the arguments after the first. The first argument is either the function object itself
 * or a two-item array holding an owner object at key 0 and a function object at key 1. The array
 * form runs on the owner's stack. Both forms then go through one shared check that rejects
 * missing, non-function or disposed objects. The result is written to paramStack and copied onto
 * this call's stack.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncCallFunc : IUFunction {
        public USpkFuncCallFunc() { }

        public string FunctionName { get { return "callfunc"; } }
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

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }


        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count < 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv funcName = args[0].GetSv(paramStack);

            // newList takes the remaining argument computables from index 1 on; the using block
            // disposes it on every exit.
            using (USpkComputableList newList = new USpkComputableList(args, 1)) {
                UStack execStack = paramStack;
                IUFunction func = null;
                if(funcName.Type == USvType.Array) {
                    UAv funcAv = funcName.GetArray();
                    IUClass owner = funcAv.Get("0").GetObject<IUClass>();
                    // Key 1 must hold the function object itself, not a name; it is fetched before
                    // the owner check and validated together with the plain form further down.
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

                // Both forms meet here: a null object, one whose IsFunction is false, or one
                // already disposed, such as a core function removed by unsetcorefunc, gives the
                // same wrong-type error.
                if (func == null || !func.IsFunction || func.IsFunctionDisposed) {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a function", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                // The call is bound to the object directly, so no name lookup happens and, unlike
                // call, a method the owner lacks has no __call fallback.
                USpkCall call = new USpkCall(func, newList);
                // The arguments are computables of the caller, so they are evaluated on the
                // caller's stack; the result is then handed to this call's own stack.
                call.Execute(execStack, paramStack);
                stack.SetRetVar(paramStack.GetRetVar());
            }
        }
    }
}

/*
 * Implements the call built-in, which runs a function chosen by a runtime value and forwards its
 * remaining arguments to it. The first argument is either a plain function name or a two-item
 * array holding an owner object at key 0 and a method name at key 1. With the array form the call
 * runs on the owner's stack. A method the owner lacks is redirected to the owner's __call. The
 * callee writes its result to paramStack, and that result is then copied onto this call's stack.
 */
using System;
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncCall : IUFunction {
        public USpkFuncCall() { }

        public string FunctionName { get { return "call"; } }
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
            // Fewer than one argument is an error and clears the return value; any number of extra
            // arguments is passed on.
            if (args.Count < 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv funcName = args[0].GetSv(paramStack);

            // newList takes the argument computables from index 1 on, unevaluated; the using block
            // disposes it on every exit, including the early return below.
            using (USpkComputableList newList = new USpkComputableList(args, 1)) {
                string funcNameString = null;
                UStack execStack = paramStack;
                if(funcName.Type == USvType.Array) {
                    UAv funcAv = funcName.GetArray();
                    IUClass owner = funcAv.Get("0").GetObject<IUClass>();
                    // The method name is lower-cased, so [obj, "Greet"] looks up greet, while the
                    // plain-name form further down keeps its case.
                    funcNameString = funcAv.Get("1").ToString().ToLower();
                    // Key 0 must hold a class object; anything else is reported as a wrong-type
                    // error.
                    if (owner == null || !owner.IsClass()) {
                        stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
                        stack.ResetRetVar();
                        return;
                    }

                    execStack = owner.GetStack();
                    IUFunction func = USpkClassUtils.GetFunction(owner, funcNameString);
                    if(func == null) {
                        // A missing method goes to __call with its name prepended, so call([obj,
                        // "Greet"], 1) becomes __call("greet", 1) on obj's stack.
                        newList.Insert(0, new USpkStaticStringLiteral(funcNameString, true));
                        funcNameString = "__call";
                    }
                } else {
                    funcNameString = funcName.ToString();
                }

                USpkCall call = new USpkCall(new USpkIdentifier(funcNameString), newList);
                // The arguments are computables of the caller, so they are evaluated on the
                // caller's stack; the result is then handed to this call's own stack.
                call.Execute(execStack, paramStack);
                stack.SetRetVar(paramStack.GetRetVar());
            }
        }
    }
}

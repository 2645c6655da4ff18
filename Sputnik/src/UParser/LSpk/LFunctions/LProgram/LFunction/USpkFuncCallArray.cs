/*
 * Implements callarray, which works like call but takes exactly two arguments: a function name or
 * [owner, method] pair, and a script array whose elements become the arguments. Because the
 * arguments come from an array rather than from the caller's argument list, the call is executed
 * directly against this call's stack. The result is written there, with no copy step. The owner
 * lookup, lower-casing and __call fallback match call.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncCallArray : IUFunction {
        public USpkFuncCallArray() { }

        public string FunctionName { get { return "callarray"; } }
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
            // Exactly two arguments are required; any other count clears the return value and
            // reports an error.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv funcName = args[0].GetSv(paramStack);
            // The second argument is read as an array, and the list constructor turns its elements
            // into the call's arguments.
            UAv newCallParams = args[1].GetSv(paramStack).GetArray();

            using (USpkComputableList newList = new USpkComputableList(newCallParams)) {
                string funcNameString = null;
                // Unlike call, the plain-name form runs on this call's own stack rather than
                // paramStack.
                UStack execStack = stack;
                if(funcName.Type == USvType.Array) {
                    UAv funcAv = funcName.GetArray();
                    IUClass owner = funcAv.Get("0").GetObject<IUClass>();
                    funcNameString = funcAv.Get("1").ToString().ToLower();
                    if (owner == null || !owner.IsClass()) {
                        stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
                        stack.ResetRetVar();
                        return;
                    }

                    execStack = owner.GetStack();
                    IUFunction func = USpkClassUtils.GetFunction(owner, funcNameString);
                    if(func == null) {
                        // With no such method, __call gets the lower-cased name first, so
                        // callarray([obj, "Run"], [1, 2]) becomes __call("run", 1, 2) on obj's
                        // stack.
                        newList.Insert(0, new USpkStaticStringLiteral(funcNameString, true));
                        funcNameString = "__call";
                    }
                } else {
                    funcNameString = funcName.ToString();
                }

                USpkCall call = new USpkCall(new USpkIdentifier(funcNameString), newList);
                // execStack supplies @this; the result goes to this call's own stack, not the
                // owner's.
                call.Execute(execStack, stack);
            }
        }
    }
}

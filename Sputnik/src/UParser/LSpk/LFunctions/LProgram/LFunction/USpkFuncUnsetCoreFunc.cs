/*
 * Implements unsetcorefunc, which removes a built-in function from the engine's core function list
 * by name and returns true. It returns false when no such entry exists. The function object is
 * disposed before it is removed.
 */
using System.Collections.Generic;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction {
    public class USpkFuncUnsetCoreFunc : IUFunction {
        public USpkFuncUnsetCoreFunc() { }

        public string FunctionName { get { return "unsetcorefunc"; } }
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
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The name is lower-cased before lookup, so "Print" and "print" name the same entry.
            string funcName = args[0].GetSv(paramStack).ToStringLc();
            if (!stack.Spk.CoreFuncList.Exists(funcName)) {
                stack.SetRetVar(false);
                return;
            }

            // An entry that exists but yields no object also returns false, and nothing is
            // removed.
            IUFunction func = stack.Spk.CoreFuncList.Find(funcName);
            if(func == null){
                stack.SetRetVar(false);
                return;
            }

            // Disposing first marks the object disposed, so any reference still held to it is
            // refused by callfunc and callfuncarray; removing it then stops name lookups from
            // finding it.
            func.FunctionDispose();
            stack.Spk.CoreFuncList.Remove(funcName);
            stack.SetRetVar(true);
        }
    }
}

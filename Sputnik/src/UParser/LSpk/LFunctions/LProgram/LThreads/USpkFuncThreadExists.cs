/*
 * Implements threadexists, which reports whether the engine's thread table holds an entry under
 * the given name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadExists : IUFunction {
        public USpkFuncThreadExists() { }

        public string FunctionName { get { return "threadexists"; } }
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
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                return;
            }

            // The name is lower-cased to match how threadcreate stores it.
            string key = args[0].GetSv(paramStack).ToStringLc();
            // The key check holds the table's monitor, as the other thread functions here do; the
            // answer may be out of date once the lock is released.
            lock (stack.Spk.Threads) {
                stack.SetRetVar(stack.Spk.Threads.KeyExists(key));
            }
        }
    }
}

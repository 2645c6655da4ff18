/*
 * Implements threadsuspend, which looks up a named thread in the engine's thread table and returns
 * the result of suspending it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LThreading;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadSuspend : IUFunction {
        public USpkFuncThreadSuspend() { }

        public string FunctionName { get { return "threadsuspend"; } }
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
            string name = args[0].GetSv(paramStack).ToStringLc();
            UThread thread;
            lock (stack.Spk.Threads) {
                // Only the lookup holds the table's lock; Suspend runs after the lock is released.
                thread = stack.Spk.Threads.Get(name).GetObject<UThread>();
            }
            if (thread == null) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() there is no thread named '%s'", FunctionName, name);
                return;
            }

            // Whatever UThread.Suspend returns becomes the script's return value unchanged.
            stack.SetRetVar(thread.Suspend());
        }
    }
}

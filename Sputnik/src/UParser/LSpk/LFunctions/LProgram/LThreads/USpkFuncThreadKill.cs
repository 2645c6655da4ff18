/*
 * Implements threadkill, which looks up a thread by name in the engine's thread table, disposes it
 * and then deletes its entry. It returns true on success and reports an error if no thread has
 * that name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LThreading;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadKill : IUFunction {
        public USpkFuncThreadKill() { }

        public string FunctionName { get { return "threadkill"; } }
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
                thread = stack.Spk.Threads.Get(name).GetObject<UThread>();
            }
            // A null result, meaning no UThread under that name, is an error, and nothing is
            // disposed.
            if (thread == null) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() there is no thread named '%s'", FunctionName, name);
                return;
            }

            // Dispose is called outside the table's lock; the entry is deleted only after it
            // returns, in a second locked step.
            thread.Dispose();
            lock (stack.Spk.Threads) {
                stack.Spk.Threads.Delete(name, true);
            }
            // True is returned only after both the dispose and the delete have run.
            stack.SetRetVar(true);
        }
    }
}

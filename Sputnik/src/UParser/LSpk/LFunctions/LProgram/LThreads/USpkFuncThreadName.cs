/*
 * Implements threadname, which returns the name of the thread it runs on, as reported by
 * GetCurrentThread, or an empty return value when there is none.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadName : IUFunction {
        public USpkFuncThreadName() { }

        public string FunctionName { get { return "threadname"; } }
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
            // Any argument at all is an error.
            if (args.Count != 0) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 params", FunctionName);
                return;
            }

            // When GetCurrentThread returns null, the return value is cleared rather than set to a
            // name.
            Sputnik.LThreading.UThread currentThread = stack.Spk.GetCurrentThread();
            if (currentThread != null) {
                stack.SetRetVar(currentThread.Name);
            } else {
                stack.ResetRetVar();
            }
        }
    }
}

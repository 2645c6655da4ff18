/*
 * Runs a .NET garbage collection, then blocks until pending finalizers have run, and returns true.
 * An optional argument chooses between a forced collection up to GC.MaxGeneration and the plain
 * GC.Collect() call.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncGc
    /// </summary>
    public class USpkFuncGc : IUFunction {

        public USpkFuncGc() {
        }
        
        public String FunctionName {
            get { return "gc" ; }
        }

        public bool IsFunction {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags {
            get { return UFunctionFlags.None; }
        }
 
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

        /// <summary>
        /// Accepts zero or one argument. Any other count raises FunctionWrongParamCount and returns
        /// false.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 0 && args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                stack.SetRetVar(false);
                return;
            }
            int maxGen = 0;
            if (args.Count == 1) {
                // The argument is converted with an explicit (int) cast on the evaluated value,
                // and only its sign matters below.
                maxGen = (int)args[0].GetSv(paramStack);
            }
            // A positive value, such as gc(1), takes the explicitly forced branch. Zero, a
            // negative value or no argument calls GC.Collect() with no parameters, which collects
            // all generations.
            if (maxGen > 0) {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            } else {
                GC.Collect();
            }
            // Waiting here means that finalizers queued by the collection have finished before the
            // script continues.
            GC.WaitForPendingFinalizers();
            stack.SetRetVar(true);
        }
    }
}

/*
 * Carries out a script-level return. It builds the return value from all arguments through
 * PopulateReturn, stores it as the stack's return value, then sets the handler's flag to Return
 * and its Breaks count to 0.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncReturn
    /// </summary>
    public class USpkFuncReturn : IUFunction {

        public USpkFuncReturn() {
        }

        public String FunctionName {
            get { return "return" ; }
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
        /// No argument count is checked. Whether no, one or several arguments become the value is
        /// decided by PopulateReturn.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // The value is stored before the flag changes, so it is already in place when the
            // Return flag is acted on.
            stack.SetRetVar(stack.Spk.PopulateReturn(args, paramStack));
            stack.Handler.Flag = UStackFlag.Return;
            // Breaks is zeroed together with setting the Return flag, so the handler carries only
            // the return signal after this call.
            stack.Handler.Breaks = 0;
        }
    }
}

/*
 * Ends the script. It sets the global @exitcalled to "true" and then calls Terminate with an exit
 * code and a flag taken from optional arguments.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncExit
    /// </summary>
    public class USpkFuncExit : IUFunction {

        public USpkFuncExit() {
        }

        public String FunctionName {
            get { return "exit" ; }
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
        /// No argument count is checked. With no arguments the exit code is 0 and exitDefers is
        /// false; exit(2, true) calls Terminate(2, true). Arguments after the second are ignored.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // @exitcalled is set before any argument is evaluated and before Terminate runs.
            UVariableTable.SetSvGlobalRef("@exitcalled", new USv("true"), stack);
            int exitCode = args.Count >= 1 ? args[0].GetSv(paramStack).ToInt32() : 0;
            // The short-circuit && means the second argument is evaluated only when it exists.
            bool exitDefers = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            stack.Spk.Terminate(exitCode, exitDefers);
            stack.SetRetVar(true);
        }
    }
}

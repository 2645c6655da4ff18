/*
 * Ends the script with a message. It sets the global @exitcalled to "true", raises a Die error
 * carrying the argument's text, shows the pending exception, and then calls Terminate with code 0
 * and its second argument true.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncDie
    /// </summary>
    public class USpkFuncDie : IUFunction {

        public USpkFuncDie() {
        }

        public String FunctionName {
            get { return "die" ; }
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
        /// Exactly one argument, the message, is required. Any other count raises
        /// FunctionWrongParamCount and resets the return value without terminating.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param" , FunctionName);
                stack.ResetRetVar();
                return;
            }
            // @exitcalled is set before the Die error is raised, so it is already in place when
            // the error is shown and termination begins.
            UVariableTable.SetSvGlobalRef("@exitcalled", new USv("true"), stack);
            USv sv = args[0].GetSv(paramStack);
            // The (String) cast converts the evaluated value to text for the error message, which
            // is passed with no format arguments.
            stack.Handler.ThrowException(UError.Die, (String) sv, Array.Empty<object>());
            // ShowException runs after ThrowException, so the Die message is the exception that
            // gets displayed before Terminate.
            stack.Spk.ShowException(stack);
            stack.Spk.Terminate(0, true);
            stack.SetRetVar(true);
        }
    }
}

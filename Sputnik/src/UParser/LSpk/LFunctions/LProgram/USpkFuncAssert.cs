/*
 * Checks that its first argument is true. When it is not, it raises a UserAssert error whose
 * message is the optional second argument and returns false; otherwise it returns true.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncAssert
    /// </summary>
    public class USpkFuncAssert : IUFunction {

        public USpkFuncAssert() {
        }

        public String FunctionName {
            get { return "assert" ; }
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
        /// At least one argument is required. With none, a FunctionWrongParamCount error is raised
        /// and false is returned rather than a reset value.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count <= 0) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at lest 1 param", FunctionName);
                stack.SetRetVar(false);
                return;
            }
            USv arg0 = args[0].GetSv(paramStack);
            // The message defaults to an empty string when only the condition is given. Arguments
            // after the second are never evaluated.
            String arg1 = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : "";
            // Truth is decided by IsTrue on the evaluated value, so whatever IsTrue rejects
            // triggers the assertion error.
            if (!arg0.IsTrue()) {
                // The message is passed with an empty argument array, so no values are filled into
                // it.
                stack.Handler.ThrowException(UError.UserAssert, arg1, Array.Empty<object>());
                stack.SetRetVar(false);
                return;
            }
            stack.SetRetVar(true);
        }
    }
}

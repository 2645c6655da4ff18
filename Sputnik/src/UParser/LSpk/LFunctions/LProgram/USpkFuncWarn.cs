/*
 * Emits a warning through the stack handler, using the text of its single argument as the message.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncWarn
    /// </summary>
    public class USpkFuncWarn : IUFunction {

        public USpkFuncWarn() {
        }

        public String FunctionName {
            get { return "warn" ; }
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
        /// Exactly one argument is required. Any other count raises FunctionWrongParamCount and
        /// returns false.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.SetRetVar(false);
                return;
            }
            // The argument is converted with a (String) cast and passed with an empty argument
            // array, so no values are filled into the message. On success the return value is not
            // set here.
            stack.Handler.Warning((String) args[0].GetSv(paramStack), Array.Empty<object>());
        }
    }
}

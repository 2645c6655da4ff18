/*
 * Reports whether a macro with the given name is registered. It passes the argument's ToString
 * form to ExistsLc and returns that result directly.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncMacroExists
    /// </summary>
    public class USpkFuncMacroExists : IUFunction {

        public USpkFuncMacroExists() {
        }

        public String FunctionName {
            get { return "macroexists" ; }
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
        /// Exactly one argument is accepted. Any other count, zero included, raises
        /// FunctionWrongParamCount and resets the return value.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The argument is not run through ToStringLc here, so any case handling is done by
            // ExistsLc.
            stack.SetRetVar(stack.Spk.Macros.ExistsLc(args[0].GetSv(paramStack).ToString()));
        }
    }
}

/*
 * Deletes a registered macro by name. It looks the name up with FindLc and removes it with DelLc
 * only when the lookup finds a macro, then returns true. Any argument count other than one raises
 * FunctionWrongParamCount and resets the return value.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;
    using Sputnik.UParser.LSpk.LMacros;

    /// <summary>
    /// Class USpkFuncMacroDel
    /// </summary>
    public class USpkFuncMacroDel : IUFunction {

        public USpkFuncMacroDel() {
        }

        public String FunctionName {
            get { return "macrodel" ; }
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
        /// The name is passed in its plain ToString form. Any case handling is left to FindLc and
        /// DelLc.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            String name = args[0].GetSv(paramStack).ToString();
            // The lookup comes before the delete, so an unknown name takes the early branch and
            // DelLc is only called for a name known to exist.
            USpkInternalMacro macro = stack.Spk.Macros.FindLc(name);
            // An unknown name leaves the macro table unchanged and ends the call here.
            if (macro == null) {
                stack.SetRetVar(false);
                stack.ResetRetVar();
                return;
            }
            stack.Spk.Macros.DelLc(name);
            stack.SetRetVar(true);
        }
    }
}

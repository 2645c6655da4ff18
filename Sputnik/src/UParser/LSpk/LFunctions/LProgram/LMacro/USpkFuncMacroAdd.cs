/*
 * Registers a new macro under a name, with an optional description. If the value argument wraps a
 * function object that reports IsFunction and is not disposed, the macro becomes a
 * USpkCustomMacroFunc around that function. Otherwise the value goes through Clone() and is stored
 * as is. A name that is already taken raises an error instead of replacing the existing macro.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;
    using Sputnik.UParser.LSpk.LMacros.LCustom;

    /// <summary>
    /// Class USpkFuncMacroAdd
    /// </summary>
    public class USpkFuncMacroAdd : IUFunction {

        public USpkFuncMacroAdd() {
        }

        public String FunctionName {
            get { return "macroadd" ; }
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
        /// The arguments are name, value and an optional description. The name is read with
        /// ToStringLc, while the description keeps its plain ToString form.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            String name = args[0].GetSv(paramStack).ToStringLc();
            String desc = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "";
            // The duplicate check runs before the value is evaluated. An existing name raises
            // FunctionWrongParamType and resets the return value, so the registered macro stays
            // untouched.
            if (stack.Spk.Macros.ExistsLc(name)) {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() there is already a macro named '%s'", FunctionName, name);
                stack.ResetRetVar();
                return;
            }
            USv val = args[1].GetSv(paramStack);
            IUFunction fn = val.GetObject<IUFunction>();
            // A disposed function, or an object whose IsFunction is false, falls through to the
            // plain-value branch below and is stored as a value rather than as a callable macro.
            if (fn != null && fn.IsFunction && !fn.IsFunctionDisposed) {
                USpkCustomMacro macro = new USpkCustomMacroFunc(name, fn);
                stack.Spk.Macros.Add(name, desc, macro);
                stack.SetRetVar(true);
                return;
            }
            stack.Spk.Macros.Add(name, desc, val.Clone());
            stack.SetRetVar(true);
        }
    }
}

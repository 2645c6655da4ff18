/*
 * Looks up one macro with FindLc and returns an array describing it, with Name, Description, Type
 * as text and current Value. A name that matches no macro raises FunctionWrongParamType and resets
 * the return value instead of returning an empty array.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;
    using Sputnik.UParser.LSpk.LMacros;

    /// <summary>
    /// Class USpkFuncMacroInfo
    /// </summary>
    public class USpkFuncMacroInfo : IUFunction {

        public USpkFuncMacroInfo() {
        }

        public String FunctionName {
            get { return "macroinfo" ; }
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
        /// Requires exactly one argument, the macro name, read in its plain ToString form.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            String name = args[0].GetSv(paramStack).ToString();
            USpkInternalMacro macro = stack.Spk.Macros.FindLc(name);
            if (macro == null) {
                // The error text depends on the name. An empty name gives the message without a
                // name. Otherwise the name is quoted: for "foo" the two %s slots are filled with
                // FunctionName and "foo".
                if (String.IsNullOrEmpty(name)) {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a macro patching your pattern", FunctionName);
                } else {
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a macro named '%s'", FunctionName, name);
                }
                stack.ResetRetVar();
                return;
            }
            UAv nfo = new UAv();
            nfo.Set("Name", new USv(macro.Name));
            nfo.Set("Description", new USv(macro.Description));
            // Type is turned into text through USpkInternalMacro.TypeToString rather than stored
            // as its raw value.
            nfo.Set("Type", new USv(USpkInternalMacro.TypeToString(macro.Type)));
            // Value is fetched through GetValue with the caller's paramStack at the moment of the
            // call, unlike Name, Description and Type, which are read directly from the macro
            // object.
            nfo.Set("Value", macro.GetValue(paramStack));
            stack.SetRetVar(nfo);
        }
    }
}

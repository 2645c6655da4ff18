/*
 * Handles option requests by handing them to the extenders stored in OptExtenders. Each stored
 * value that unwraps to a live IUFunction is run in turn with the same arguments, and the first
 * one that leaves a non-null return value ends the call. When none does, an Exception error naming
 * the requested option is raised.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using System.Linq;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncOpt
    /// </summary>
    public class USpkFuncOpt : IUFunction {
        /// <summary>
        /// Option extenders
        /// </summary>
        public UAv OptExtenders = new UAv();

        public USpkFuncOpt() {
        }

        public String FunctionName {
            get { return "opt" ; }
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
        /// Accepts one or two arguments, normally the option name and an optional value. The
        /// arguments are passed unchanged to each extender.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // Entries that are not functions, have IsFunction false or are disposed are dropped by
            // the Where filter. The rest run in the order GetHash yields them.
            foreach (IUFunction xfunc in OptExtenders.GetHash().Select(c => c.Value.GetObject<IUFunction>()).Where(c => c != null && c.IsFunction && !c.IsFunctionDisposed)) {
                // The return value is reset before each extender. A null return therefore means
                // that this extender did not handle the option, and a value left by an earlier
                // extender cannot count as a result.
                stack.ResetRetVar();
                xfunc.FunctionExecute(args, paramStack, stack);
                if (stack.GetRetVar().Type != USvType.Null) {
                    return;
                }
            }

            String arg = args[0].GetSv(paramStack).ToString();
            USv arg1 = args.Count == 2 ? args[1].GetSv(paramStack).Clone() : null;
            // Reached only when no extender returned a value. For example, opt("foo") with no
            // matching extender raises "There is no option named 'foo'".
            stack.Handler.ThrowException(UError.Exception, "There is no option named '%s'", arg);
        }
    }
}

/*
 * Defines named macros that produce a value each time they are evaluated. USpkCustomMacroFunc
 * calls its function with an empty argument list on the given stack and returns the value that the
 * call leaves in the stack's return variable.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LMacros.LCustom {
    public class USpkCustomMacroFunc : USpkCustomMacro {
        private readonly USpkComputableList _cl;
        public USpkCustomMacroFunc(string name, IUFunction function) {
            Name = name;
            Function = function;
            _cl = new USpkComputableList();
        }
        public override string Name { get; }
        public IUFunction Function { get; }
        public override USv GetSv(UStack stack) {
            // Resetting before and after the call means the value read afterwards comes only from
            // this call, and the caller's return variable is left cleared.
            stack.ResetRetVar();
            stack.Spk.CallFunction(Function, _cl, stack, stack);
            USv retVar = stack.GetRetVar();
            stack.ResetRetVar();
            return retVar;
        }
    }
    public abstract class USpkCustomMacro {
        public abstract string Name { get; }
        public abstract USv GetSv(UStack stack);
    }
}

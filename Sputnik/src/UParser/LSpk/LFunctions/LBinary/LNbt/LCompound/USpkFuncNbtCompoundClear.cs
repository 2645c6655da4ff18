/*
 * Implements the script function nbtcompoundclear, which empties one nbt compound in place and
 * returns true. The compound is read from the single argument with GetObject. A wrong argument
 * count, or a value that does not resolve to an NbtTagCompound, is reported through the stack's
 * handler, and the return variable is then reset.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundClear : IUFunction {
        public string FunctionName => "nbtcompoundclear";
        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() {
            // A second call returns here, so repeated disposal only sets the flag once.
            if(IsFunctionDisposed)
                return;

      
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv svCompound = args[0].GetSv(paramStack);
            NbtTagCompound compound = svCompound.GetObject<NbtTagCompound>();
            if(compound == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Clear acts on the compound object itself, so every script value that refers to it
            // sees it emptied.
            compound.Clear();
            stack.SetRetVar(true);
        }
    }
}

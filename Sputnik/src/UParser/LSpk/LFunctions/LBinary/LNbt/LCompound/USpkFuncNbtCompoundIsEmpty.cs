/*
 * Script function that returns whether an NBT compound has no tags. It checks for exactly one
 * argument and unwraps it as an NbtTagCompound. If either check fails, it reports an error through
 * the stack handler and resets the return value. Otherwise it returns the boolean that HasNoTags
 * gives.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundIsEmpty : IUFunction {
        public USpkFuncNbtCompoundIsEmpty() {
        }


        public string FunctionName => "nbtcompoundisempty";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            // Calling this twice has no further effect, because the second call sees the flag
            // already set and returns.
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound tagCompound = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            if (tagCompound == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The result is whatever HasNoTags reports, with no separate count comparison.
            stack.SetRetVar(tagCompound.HasNoTags());
        }
    }
}

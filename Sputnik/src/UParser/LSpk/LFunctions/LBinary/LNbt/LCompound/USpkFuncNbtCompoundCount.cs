/*
 * Script function that returns the number of tags in one NBT compound argument. FunctionExecute
 * checks the argument count and unwraps the first argument as an NbtTagCompound. If either check
 * fails, it reports an error through the stack handler, clears the return value and returns.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundCount : IUFunction {
        public USpkFuncNbtCompoundCount() {
        }


        public string FunctionName => "nbtcompoundcount";

        public bool IsFunction => true;

        /// <summary>
        /// Builds a new USpkFunctionArgs on every access, so callers never share one instance.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Calling this twice has no further effect, because the second call finds the flag already
        /// set and returns.
        /// </summary>
        public void FunctionDispose() {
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

            // The result comes straight from TagCount, so an empty compound gives 0.
            stack.SetRetVar(tagCompound.TagCount());
        }
    }
}

/*
 * Script function that reports whether an NBT compound contains a given key. It needs exactly two
 * arguments: the first must wrap an NbtTagCompound, and the second is turned into the key with
 * ToString. The boolean from HasKey becomes the return value. Argument errors are reported through
 * the stack handler and leave the return value reset.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundHasKey : IUFunction {
        public USpkFuncNbtCompoundHasKey() {
        }


        public string FunctionName => "nbtcompoundhaskey";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Both the compound and the key are required, so one argument or three are rejected.
            if (args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagCompound tagCompound = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            if (tagCompound == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }


            // Any script value is accepted as the key and turned into text first, which matches
            // how the get function builds its lookup key.
            string key = args[1].GetSv(paramStack).ToString();


            stack.SetRetVar(tagCompound.HasKey(key));
        }
    }
}

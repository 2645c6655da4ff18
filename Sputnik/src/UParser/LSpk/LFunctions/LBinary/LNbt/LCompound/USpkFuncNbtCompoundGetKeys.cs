/*
 * Script function that returns the keys of an NBT compound as a script array of strings. After the
 * one-argument and compound checks, it takes the key array from GetKeys, pushes each key into a
 * new UAv and returns that array. Errors are reported through the stack handler, which leaves the
 * return value reset.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundGetKeys : IUFunction {
        public USpkFuncNbtCompoundGetKeys() {
        }


        public string FunctionName => "nbtcompoundgetkeys";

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


            // The keys are read without locking the compound, unlike the two map functions that
            // enumerate GetTagMap.
            string[] keys = tagCompound.GetKeys();
            UAv av = new UAv();
            // Keys are pushed positionally in GetKeys order, so keys "a" and "b" give an array
            // with "a" at index 0 and "b" at index 1.
            foreach (string key in keys) {
                av.Push(new USv(key));
            }

            stack.SetRetVar(av);
        }
    }
}

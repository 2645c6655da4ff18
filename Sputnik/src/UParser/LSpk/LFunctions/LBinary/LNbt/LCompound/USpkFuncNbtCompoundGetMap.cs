/*
 * Script function that converts an NBT compound into a script associative array of plain values.
 * It validates a single compound argument and then takes the compound's monitor. Under that lock
 * it walks GetTagMap, converts each tag with NbtBase.ConvTagToSv and stores the result under its
 * key. The tag-map variant follows the same path but keeps the NbtBase objects instead of
 * converting them.
 */
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundGetMap : IUFunction {
        public USpkFuncNbtCompoundGetMap() {
        }


        public string FunctionName => "nbtcompoundgetmap";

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


            // Locking the compound instance stops this enumeration from interleaving with other
            // code that locks the same object, and the return value is also set while the lock is
            // held.
            lock (tagCompound) {
                UAv av = new UAv();
                foreach (KeyValuePair<string, NbtBase> kv in tagCompound.GetTagMap()) {
                    string k = kv.Key;
                    NbtBase v = kv.Value;
                    USv val = NbtBase.ConvTagToSv(v);
                    // An entry whose key is null or empty cannot be stored by name, so it is
                    // appended positionally; a map with "x" mapped to t1 and "" mapped to t2 gives
                    // key "x" plus one element pushed at index 0.
                    if (string.IsNullOrEmpty(k)) {
                        av.Push(val);
                    } else {
                        av.Set(k, val);
                    }
                }
                stack.SetRetVar(av);
            }
        }
    }
}

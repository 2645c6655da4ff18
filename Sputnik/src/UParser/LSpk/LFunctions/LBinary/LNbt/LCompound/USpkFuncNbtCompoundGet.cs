/*
 * Script function that looks up one key in an NBT compound and returns that tag as a plain script
 * value. The first argument must wrap an NbtTagCompound, and the second is turned into the key
 * with ToString. A wrong argument count or a non-compound first argument is reported through the
 * stack handler. A missing key is not an error and only leaves the return value reset.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundGet : IUFunction {
        public USpkFuncNbtCompoundGet() {
        }


        public string FunctionName => "nbtcompoundget";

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

            // The key is not validated; whatever ToString yields is used for the lookup.
            string key = args[1].GetSv(paramStack).ToString();

            NbtBase tag = tagCompound.GetTag(key);
            // A null tag means the key is absent, and the function returns the reset value without
            // raising an error, so scripts can probe optional keys.
            if (tag == null) {
                stack.ResetRetVar();
                return;
            }

            // ConvTagToSv converts the tag into a script value, whereas the tag-map and tags
            // functions return the wrapped NbtBase object instead.
            stack.SetRetVar(NbtBase.ConvTagToSv(tag));
        }
    }
}

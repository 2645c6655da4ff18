/*
 * Script function that returns the tags of an NBT compound as a positional script array of tag
 * objects. It validates a single compound argument and takes the array from GetTags. Each NbtBase
 * is wrapped in a UOv inside a USv and pushed, so element order follows GetTags and the keys are
 * dropped. The values variant walks the tags the same way but converts each one instead of
 * wrapping it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundGetTags : IUFunction {
        public USpkFuncNbtCompoundGetTags() {
        }


        public string FunctionName => "nbtcompoundgettags";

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


            // No lock is taken here, in contrast to the map functions that enumerate GetTagMap
            // under the compound's monitor.
            NbtBase[] tags = tagCompound.GetTags();
            UAv av = new UAv();
            // A compound with three tags gives elements 0 to 2, each wrapping its NbtBase object.
            foreach (NbtBase t in tags) {
                av.Push(new USv(new UOv(t)));
            }

            stack.SetRetVar(av);
        }
    }
}

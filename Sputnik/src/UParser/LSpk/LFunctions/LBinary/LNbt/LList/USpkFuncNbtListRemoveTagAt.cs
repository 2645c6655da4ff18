/*
 * Implements nbtlistremovetagat, which removes the tag at an index from an nbt list in place and
 * returns true. The list is the object held by the first argument, so every script value referring
 * to it sees the change. The index is the second argument converted with ToInt32.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList {
    public class USpkFuncNbtListRemoveTagAt : IUFunction {
        public string FunctionName => "nbtlistremovetagat";
        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() {
            if(IsFunctionDisposed)
                return;

      
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if(args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv svList = args[0].GetSv(paramStack);
            NbtTagList list = svList.GetObject<NbtTagList>();
            if(list == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt list", FunctionName);
                stack.ResetRetVar();
                return;
            }

            int index = args[1].GetSv(paramStack).ToInt32();
            // An index rejected by IsValidId leaves the list unchanged and returns without
            // reporting an error, so the script gets a reset value instead of true when nothing
            // was removed.
            if(!list.IsValidId(index)) {
                stack.ResetRetVar();
                return;
            }

            list.RemoveTag(index);
            stack.SetRetVar(true);
        }
    }
}

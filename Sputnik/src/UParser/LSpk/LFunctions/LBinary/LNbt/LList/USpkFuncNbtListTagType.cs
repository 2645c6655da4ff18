/*
 * Implements nbtlisttagtype, which takes one argument that must resolve to an NbtTagList. It
 * passes whatever the list's TagType method returns straight to SetRetVar. Only the list itself is
 * inspected, and no index argument is taken.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList {
    public class USpkFuncNbtListTagType : IUFunction {
        public string FunctionName => "nbtlisttagtype";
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
            // Exactly one argument is accepted, and any other count, including zero, is reported
            // as FunctionWrongParamCount before the argument is read.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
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

            stack.SetRetVar(list.TagType());
        }
    }
}

/*
 * Implements nbtlistexgetat, the NbtTagListEx counterpart of nbtlistgetat. It reads the tag at an
 * index and returns it converted to a script value by NbtBase.ConvTagToSv. The first argument must
 * resolve to an NbtTagListEx, and the index is the second argument converted with ToInt32.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx {
    public class USpkFuncNbtListExGetAt : IUFunction {
        public string FunctionName => "nbtlistexgetat";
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
            NbtTagListEx list = svList.GetObject<NbtTagListEx>();
            if(list == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt listex", FunctionName);
                stack.ResetRetVar();
                return;
            }

            int index = args[1].GetSv(paramStack).ToInt32();
            // When IsValidId rejects the index, the function ends silently with a reset return
            // variable; only a wrong argument count or a missing listex is reported as an error.
            if(!list.IsValidId(index)) {
                stack.ResetRetVar();
                return;
            }

            NbtBase valueTag = list.TagAt(index);
            // The conversion yields a script value rather than the tag, while nbtlistexgettagat
            // hands back the tag object.
            stack.SetRetVar(NbtBase.ConvTagToSv(valueTag));
        }
    }
}

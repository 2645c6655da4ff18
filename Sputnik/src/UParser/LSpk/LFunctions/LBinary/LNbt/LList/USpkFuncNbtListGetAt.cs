/*
 * Implements nbtlistgetat, which reads the tag at an index of an nbt list and returns it converted
 * to an ordinary script value by NbtBase.ConvTagToSv. Its twin nbtlistgettagat returns the tag
 * object itself instead. The first argument must resolve to an NbtTagList, and the second is
 * converted to an int with ToInt32.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList {
    public class USpkFuncNbtListGetAt : IUFunction {
        public string FunctionName => "nbtlistgetat";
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
            // An index that IsValidId rejects is not an error: nothing is reported and the caller
            // just gets a reset return variable.
            if(!list.IsValidId(index)) {
                stack.ResetRetVar();
                return;
            }

            NbtBase valueTag = list.TagAt(index);
            stack.SetRetVar(NbtBase.ConvTagToSv(valueTag));
        }
    }
}

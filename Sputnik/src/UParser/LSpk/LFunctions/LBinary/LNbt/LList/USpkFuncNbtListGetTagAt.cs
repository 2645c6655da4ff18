/*
 * Implements nbtlistgettagat, which returns the tag stored at an index of an nbt list as the tag
 * object itself. The returned object can then be given to other nbt functions, which read their
 * arguments with GetObject, while nbtlistgetat returns a converted value instead. The list
 * argument must resolve to an NbtTagList, and the index comes from ToInt32 on the second argument.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList {
    public class USpkFuncNbtListGetTagAt : IUFunction {
        public string FunctionName => "nbtlistgettagat";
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
            // When IsValidId rejects the index, the function returns quietly with a reset return
            // variable, unlike the null-list case, which reports ObjectNull.
            if(!list.IsValidId(index)) {
                stack.ResetRetVar();
                return;
            }

            NbtBase valueTag = list.TagAt(index);
            // The cast to object selects the SetRetVar overload that stores the tag as an object.
            stack.SetRetVar((object)valueTag, true);

        }
    }
}

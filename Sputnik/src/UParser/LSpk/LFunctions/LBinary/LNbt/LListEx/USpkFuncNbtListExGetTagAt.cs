/*
 * Implements nbtlistexgettagat, which returns the tag at an index of an nbt listex as the tag
 * object itself. That object can be passed on to other nbt functions that read their arguments
 * with GetObject. nbtlistexgetat does the same lookup but returns a converted script value. The
 * list must resolve to an NbtTagListEx, and the index is the second argument converted with
 * ToInt32.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx {
    public class USpkFuncNbtListExGetTagAt : IUFunction {
        public string FunctionName => "nbtlistexgettagat";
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
            // An index rejected by IsValidId returns a reset value, with no error reported.
            if(!list.IsValidId(index)) {
                stack.ResetRetVar();
                return;
            }

            NbtBase valueTag = list.TagAt(index);
            stack.SetRetVar((object)valueTag, true);

        }
    }
}

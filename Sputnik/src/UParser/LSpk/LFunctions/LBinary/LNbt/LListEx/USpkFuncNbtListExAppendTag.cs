/*
 * Implements nbtlistexappendtag, which appends an nbt tag to an nbt listex and returns true. The
 * first argument must resolve to an NbtTagListEx and the second to any NbtBase. Each is checked
 * for null separately with its own message, so the report names which argument was wrong. The tag
 * object itself is passed to AppendTag, with no copy made in this method.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx {
    public class USpkFuncNbtListExAppendTag : IUFunction {
        public string FunctionName => "nbtlistexappendtag";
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
            if(args.Count != 2 ) {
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

            // The value is fetched only after the list has been validated, so a wrong first
            // argument stops the call before the second is read.
            NbtBase value = args[1].GetSv(paramStack).GetObject<NbtBase>();
            if (value == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt", FunctionName);
                stack.ResetRetVar();
                return;
            }

            list.AppendTag(value);
            stack.SetRetVar(true);
        }
    }
}

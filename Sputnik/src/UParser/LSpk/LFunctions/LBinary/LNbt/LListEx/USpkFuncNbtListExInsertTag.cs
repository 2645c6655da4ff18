/*
 * Implements nbtlistexinserttag, which inserts an nbt tag into an nbt listex at a given position
 * and returns true. The arguments are list, tag, then index, whereas the other index functions
 * here take the index second. The list and the tag are each checked for null in turn with their
 * own messages, and the index is read last.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx {
    public class USpkFuncNbtListExInsertTag : IUFunction {
        public string FunctionName => "nbtlistexinserttag";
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
            if(args.Count != 3 ) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtTagListEx list = args[0].GetSv(paramStack).GetObject<NbtTagListEx>();
            if(list == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt listex", FunctionName);
                stack.ResetRetVar();
                return;
            }

            NbtBase value = args[1].GetSv(paramStack).GetObject<NbtBase>();
            if(value == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The index is handed to InsertTag without an IsValidId check in this method, so which
            // positions are accepted is decided by InsertTag.
            int index = args[2].GetSv(paramStack).ToInt32();

            list.InsertTag(index, value);
            stack.SetRetVar(true);
        }
    }
}

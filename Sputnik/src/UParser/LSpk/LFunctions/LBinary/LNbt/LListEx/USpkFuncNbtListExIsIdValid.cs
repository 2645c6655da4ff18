/*
 * Implements nbtlistexisidvalid, which returns the boolean result of NbtTagListEx.IsValidId for an
 * index given as the second argument. It mirrors the check that nbtlistexgetat, nbtlistexgettagat
 * and nbtlistexremovetagat make before touching the list. In those functions, a failed check
 * yields a reset value instead of an error.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LListEx {
    public class USpkFuncNbtListExIsIdValid : IUFunction {
        public string FunctionName => "nbtlistexisidvalid";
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

            // The index is read only after the listex check, so an invalid first argument ends the
            // call before the second is converted with ToInt32.
            int index = args[1].GetSv(paramStack).ToInt32();
            stack.SetRetVar(list.IsValidId(index));

        }
    }
}

/*
 * Implements nbtlistisidvalid, which returns the boolean from NbtTagList.IsValidId for an index
 * given as the second argument. A script can call it before nbtlistgetat, nbtlistgettagat or
 * nbtlistremovetagat. Each of those makes the same IsValidId check and returns a reset value
 * rather than an error when it fails.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LList {
    public class USpkFuncNbtListIsIdValid : IUFunction {
        public string FunctionName => "nbtlistisidvalid";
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

            // The index is converted with ToInt32 only after the list check has passed, so a bad
            // first argument stops the call before the second argument is read.
            int index = args[1].GetSv(paramStack).ToInt32();
            stack.SetRetVar(list.IsValidId(index));

        }
    }
}

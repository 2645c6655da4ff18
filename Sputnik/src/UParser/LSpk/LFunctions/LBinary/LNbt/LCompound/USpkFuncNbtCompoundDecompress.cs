/*
 * Implements nbtcompounddecompress, which converts its single argument to binary with ToBinary and
 * passes the raw bytes to UNbtUtils.Decompress. The resulting compound is returned to the script.
 * Only the argument count is checked here, and the argument is converted without a type test
 * first.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundDecompress : IUFunction {
        public string FunctionName => "nbtcompounddecompress";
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
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv svData = args[0].GetSv(paramStack);
            UByteString data = svData.ToBinary();

            NbtTagCompound compound = UNbtUtils.Decompress(data.Data);

            // The return variable is cleared and then filled in place, because SetTagToSv receives
            // the slot from GetRetVar and stores the compound into it instead of a value being
            // passed to SetRetVar.
            stack.ResetRetVar();
            NbtBase.SetTagToSv(stack.GetRetVar(), compound);
        }
    }
}

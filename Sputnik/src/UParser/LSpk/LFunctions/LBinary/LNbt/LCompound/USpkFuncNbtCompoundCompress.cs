/*
 * Implements nbtcompoundcompress, which serializes one nbt compound to bytes with
 * UNbtUtils.Compress. The bytes are returned to the script wrapped in a UByteString. The argument
 * must resolve to an NbtTagCompound through GetObject. Any other value, like a wrong argument
 * count, is reported through the stack's handler, and the return variable is reset instead of
 * holding a byte string.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundCompress : IUFunction {
        public string FunctionName => "nbtcompoundcompress";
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

            USv svCompound = args[0].GetSv(paramStack);
            NbtTagCompound compound = svCompound.GetObject<NbtTagCompound>();
            if(compound == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // nbtcompounddecompress passes the bytes of its argument to UNbtUtils.Decompress, the
            // counterpart used to rebuild a compound from output like this.
            byte[] result = UNbtUtils.Compress(compound);
            stack.SetRetVar(new UByteString(result, true));
        }
    }
}

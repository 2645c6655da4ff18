/*
 * Script function that decodes an uncompressed NBT compound from either a byte buffer object or
 * any value that can be converted to binary. A wrapped UByteBuffer is read directly. Any other
 * argument is converted with ToBinary and its Data bytes are parsed. In both paths the return
 * variable is reset and then filled in place by NbtBase.SetTagToSv with the decoded root compound.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundRead : IUFunction {
        public USpkFuncNbtCompoundRead() {
        }


        public string FunctionName => "nbtcompoundread";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv sv = args[0].GetSv(paramStack);

            // The buffer check comes first, so a buffer object is read as a buffer instead of
            // being converted to a byte string.
            UByteBuffer buffer = sv.GetObject<UByteBuffer>();
            if (buffer != null) {
                NbtTagCompound tagRoot = UNbtUtils.Read(buffer);
                // The return variable is reset first so that SetTagToSv writes the root compound
                // into a freshly cleared value.
                stack.ResetRetVar();
                NbtBase.SetTagToSv(stack.GetRetVar(), tagRoot);
                return;
            }

            // Any argument that is not a buffer, including a plain string, ends up here; this path
            // raises no type error.
            UByteString str = sv.ToBinary();
            NbtTagCompound tagRoot2 = UNbtUtils.Read(str.Data);
            stack.ResetRetVar();
            NbtBase.SetTagToSv(stack.GetRetVar(), tagRoot2);
        }
    }
}

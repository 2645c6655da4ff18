/*
 * Script function that serializes an NBT compound in uncompressed form, either into a byte buffer
 * the caller supplies or into a new byte string. With one argument it returns a UByteString built
 * from the bytes that UNbtUtils.Write produces. With two arguments the second must wrap a
 * UByteBuffer; the compound is written into it and the function returns true. A wrong argument
 * count, a null compound or a missing buffer is reported through the stack handler, and the
 * function returns early.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LNbt.LCompound {
    public class USpkFuncNbtCompoundWrite : IUFunction {
        public USpkFuncNbtCompoundWrite() {
        }


        public string FunctionName => "nbtcompoundwrite";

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
            // One argument returns bytes and two arguments write into a buffer, so any other count
            // is rejected.
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(
                     UError.FunctionWrongParamCount,
                    "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The compound is checked before the optional buffer, so an invalid first argument is
            // reported even when the buffer is also wrong.
            NbtTagCompound tagCompound = args[0].GetSv(paramStack).GetObject<NbtTagCompound>();
            if (tagCompound == null) {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects an nbt compound", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The two-argument form writes into the buffer instead of returning bytes, so its
            // return value is just true once Write has run.
            if (args.Count >= 2) {
                UByteBuffer buffer = args[1].GetSv(paramStack).GetObject<UByteBuffer>();
                // Unlike the read functions, this form has no fallback, and a second argument that
                // is not a buffer is rejected with FunctionWrongParamType.
                if (buffer == null) {
                    stack.ResetRetVar();
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires second param to be a buffer (when 2 or more parms are in use)", FunctionName);
                    return;
                }
                UNbtUtils.Write(tagCompound, buffer);
                stack.SetRetVar(true);
                return;
            }

            // In the one-argument form, the serialized bytes come back wrapped in a new
            // UByteString value.
            byte[] bytes = UNbtUtils.Write(tagCompound);
            stack.SetRetVar(new UByteString(bytes, true));
        }
    }
}

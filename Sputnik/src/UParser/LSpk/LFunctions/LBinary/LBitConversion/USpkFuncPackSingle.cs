/*
 * Script function packsingle takes an endian string and one value and hands both to
 * UBitConverter.PackSingle. The returned bytes are wrapped in a new UByteString and set as the
 * result. The instance keeps no state apart from its disposed flag, so each call stands alone.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LBitConversion {
    public class USpkFuncPackSingle : IUFunction {
        public string FunctionName {
            get {
                return "packsingle";
            }
        }

        public bool IsFunction {
            get {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs {
            get {
                // Each read returns a fresh, empty argument description; the argument count is
                // checked inside FunctionExecute instead.
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags {
            get {
                return UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed { get; set; }


        public void FunctionDispose() {
            // Disposing only sets the flag, so a second call returns early and changes nothing.
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly two arguments are accepted. On any other count the error goes through the
            // stack's handler and the return slot is reset, so the caller never reads a leftover
            // value.
            if(args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Argument 0 is passed on unchanged as the endian selector string. Argument 1 stays a
            // raw value, and PackSingle converts it.
            string endian = args[0].GetSv(paramStack).ToString();
            USv sv = args[1].GetSv(paramStack);

            byte[] data = UBitConverter.PackSingle(endian, sv);

            stack.SetRetVar(new USv(new UByteString(data, true)));
        }
    }
}

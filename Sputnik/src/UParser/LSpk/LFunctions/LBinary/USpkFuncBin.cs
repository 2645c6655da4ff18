/*
 * Script function bin builds a byte string from all of its arguments through UBinaryUtils.Bin and
 * returns it wrapped in a new value. At least one argument is required, and beyond that any number
 * is accepted. The argument list is handed over whole, together with the parameter stack, so Bin
 * evaluates the arguments itself.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary {
    public class USpkFuncBin : IUFunction {
        public string FunctionName {
            get {
                return "bin";
            }
        }

        public bool IsFunction {
            get {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs {
            get {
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
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Calling with zero arguments raises the error and clears the return slot. There is no
            // upper limit on the count.
            if(args.Count < 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The argument list is passed as it is, so each argument is evaluated inside Bin
            // rather than here.
            UByteString str = UBinaryUtils.Bin(paramStack, args);
            stack.SetRetVar(new USv(str));
        }
    }
}

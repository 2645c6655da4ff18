/*
 * Script function op takes the string form of its single argument, passes it to UBinaryUtils.Op,
 * and returns the bytes it gets back wrapped in a UByteString. The flow is a count check, then
 * string conversion, then wrapping.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary {
    public class USpkFuncOp : IUFunction {
        public string FunctionName {
            get {
                return "op";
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

        /// <summary>
        /// The default-argument hook returns a new empty value whatever index is asked for.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly one argument is allowed; any other count raises the error and clears the
            // return slot.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The argument is always read through ToString, whatever its stored kind.
            string s = args[0].GetSv(paramStack).ToString();
            // The bytes from Op are wrapped in a UByteString with true passed, the same way
            // packsingle wraps its output.
            stack.SetRetVar(new UByteString(UBinaryUtils.Op(s), true));
        }
    }
}

/*
 * Script function bt converts its single argument to an unsigned 32-bit integer and returns what
 * UBinaryUtils.Bt produces from it. The argument count is checked first, and the conversion itself
 * is left to the value's ToUInt32.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary {
    public class USpkFuncBt : IUFunction {
        public string FunctionName {
            get {
                return "bt";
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


        /// <summary>
        /// A repeated dispose returns early; the flag is the only state this instance has.
        /// </summary>
        public void FunctionDispose() {
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Exactly one argument is allowed. Otherwise the error is raised and the return slot
            // cleared, so no earlier value leaks out.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The value is narrowed to 32 bits before the call; bt64 is the counterpart that takes
            // a ulong.
            uint a = args[0].GetSv(paramStack).ToUInt32();
            // The result is stored using the two-argument SetRetVar with true, as in bt64 and in
            // unpack's mode 1.
            stack.SetRetVar(UBinaryUtils.Bt(a), true);
        }
    }
}

/*
 * Script function tb64 passes the string form of its single argument to UBinaryUtils.Tb64 and sets
 * the result directly as the return value. It follows the same path as tb, only calling the 64-bit
 * helper.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary {
    public class USpkFuncTb64 : IUFunction {
        public string FunctionName {
            get {
                return "tb64";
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
        /// Every index gives a new empty value; the stacks passed in are not read.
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
            // The argument is converted with ToString before Tb64 sees it.
            string s = args[0].GetSv(paramStack).ToString();
            // Tb64's result goes to SetRetVar unchanged, with no new USv built around it.
            stack.SetRetVar(UBinaryUtils.Tb64(s));
        }
    }
}

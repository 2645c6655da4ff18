/*
 * Implements the script function iscontrol: the single argument is evaluated against paramStack,
 * converted to text, and UStringUtils.IsControl decides the boolean returned through stack.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncIsControl : IUFunction {
        public USpkFuncIsControl() {
        }

        public string FunctionName { get { return "iscontrol"; } }

        public bool IsFunction { get { return true; } }

        public USpkFunctionArgs FunctionArgs {
            get {
            return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        public bool IsFunctionDisposed {
            get;
            set;
        }
  
        /// <summary>
        /// Only the first call changes state; later calls return at once because the flag is
        /// already set.
        /// </summary>
        public void FunctionDispose() {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // On a wrong count the error goes to the stack's handler, the return slot is reset and
            // nothing is computed.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UStringUtils.IsControl(str));
        }
    }
}

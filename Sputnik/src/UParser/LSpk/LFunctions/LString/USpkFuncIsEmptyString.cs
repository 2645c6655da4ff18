/*
 * Implements the script function isemptystring: it is true only when its single argument is of
 * string type and its text is empty, computed inline without UStringUtils.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncIsEmptyString : IUFunction {
        public USpkFuncIsEmptyString() {
        }

        public string FunctionName { get { return "isemptystring"; } }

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
  
        public void FunctionDispose() {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if(args.Count != 1) {
                // On any count but one, the error is raised and the return slot reset before
                // returning.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv sv = args[0].GetSv(paramStack);

            // The type test runs first, so a non-string value gives false even if its text would
            // be empty; because of the && the ToString call is then skipped.
            stack.SetRetVar(sv.Type == USvType.String && sv.ToString() == "");
        }
    }
}

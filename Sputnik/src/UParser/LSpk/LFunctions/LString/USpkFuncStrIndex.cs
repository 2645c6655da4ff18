/*
 * Implements the script function strindex with two or three arguments: the first is taken as text,
 * the second as an Int32 offset, and UStringUtils.StrIndex gives the return value; the optional
 * third, read as a char, selects the overload that also takes that character.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncStrIndex : IUFunction {
        public USpkFuncStrIndex() {
        }

        public string FunctionName { get { return "strindex"; } }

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
            // Only two or three arguments are accepted; otherwise the error is raised and the
            // return slot reset.
            if(args.Count != 2 && args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);
            string str = arg0.ToString();
            // Both conversions run before the switch, so they happen for either count.
            int offset = args[1].GetSv(paramStack).ToInt32();

            switch(args.Count) {
            case 2:
                stack.SetRetVar(UStringUtils.StrIndex(str, offset));
                break;
            case 3:
                // The third argument is converted with ToChar only in this branch.
                char c = args[2].GetSv(paramStack).ToChar();
                stack.SetRetVar(UStringUtils.StrIndex(str, offset, c));
                break;
            }
        }
    }
}

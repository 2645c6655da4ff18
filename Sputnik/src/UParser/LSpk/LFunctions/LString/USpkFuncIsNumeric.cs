/*
 * Implements the script function isnumeric: the text of the first argument is checked by
 * UStringUtils.IsNumeric; when a second argument is given, the double produced by the check is
 * also written into that argument's value.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncIsNumeric : IUFunction {
        public USpkFuncIsNumeric() {
        }

        public string FunctionName { get { return "isnumeric"; } }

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
            // Only one or two arguments are accepted; otherwise the error is raised and the return
            // slot reset.
            if(args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();

            switch(args.Count) {
            case 1:
                stack.SetRetVar(UStringUtils.IsNumeric(str));
                break;
            case 2:
                // Fetched before the check so the parsed number can be stored in it afterwards.
                USv arg1 = args[1].GetSv(paramStack);
                double iValue;
                stack.SetRetVar(UStringUtils.IsNumeric(out iValue, str));
                // Written whenever two arguments are given, whether or not the text parsed, after
                // the boolean has already become the return value.
                arg1.SetValueDouble(iValue);
                break;
            }
        }
    }
}

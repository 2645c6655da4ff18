/*
 * Implements the script function strshuffle: the text of the first argument is shuffled by
 * UStringUtils.StrShuffle, and an optional second argument picks the overload, an array value
 * being passed as a UAv and anything else converted to an Int32 seed. Every result is stored with
 * the true flag.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncStrShuffle : IUFunction {
        public USpkFuncStrShuffle() {
        }

        public string FunctionName { get { return "strshuffle"; } }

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
            // One or two arguments only; otherwise the error is raised and the return slot reset.
            if(args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();
            switch(args.Count) {
            case 1:
                stack.SetRetVar(UStringUtils.StrShuffle(str), true);
                break;
            case 2:
                USv arg1 = args[1].GetSv(paramStack);
                // Only the array type takes this branch; for example a second argument of 5, or of
                // the string "7", falls to the seed branch and is converted with ToInt32.
                if(arg1.Type == USvType.Array) {
                    UAv array = arg1.GetArray();
                    stack.SetRetVar(UStringUtils.StrShuffle(str, array), true);
                } else {
                    int seed = arg1.ToInt32();
                    stack.SetRetVar(UStringUtils.StrShuffle(str, seed), true);
                }
                break;
            }
        }
    }
}

/*
 * Implements the script function soundex: the string form of its one argument is passed to
 * UStringUtils.Soundex and the resulting value is stored as the return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncSoundex : IUFunction {
        public USpkFuncSoundex() {
        }

        public string FunctionName { get { return "soundex"; } }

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
            // Any count but one raises the error, resets the return slot and returns before
            // evaluating.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string str = args[0].GetSv(paramStack).ToString();

            // Unlike the is-functions, the result is stored with a second argument of true, as
            // strcompress, strdup, strencrypt, strincrement and strshuffle also do.
            stack.SetRetVar(UStringUtils.Soundex(str), true);
        }
    }
}

/*
 * Implements the script function strencrypt with exactly two arguments: the first is read as the
 * key and the second as the text, both through their string forms, and UStringUtils.Encrypt(src,
 * key) gives the return value, stored with the true flag.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
    public class USpkFuncStrEncrypt : IUFunction {
        public USpkFuncStrEncrypt() {
        }

        public string FunctionName { get { return "strencrypt"; } }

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
            // Any count but two raises the error, resets the return slot and returns.
            if(args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // UStringUtils.Encrypt takes the text first and the password second, so the text is
            // encrypted with the key.
            string key = args[0].GetSv(paramStack).ToString();
            string src = args[1].GetSv(paramStack).ToString();

            // The script call strencrypt(k, t) therefore becomes Encrypt(t, k), with the order
            // reversed between script and helper.
            stack.SetRetVar(UStringUtils.Encrypt(src, key), true);
        }
    }
}

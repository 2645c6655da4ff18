/*
 * Implements enckeyfromxml, which builds a UCryptoKey from the string form of its single argument.
 * It returns the new key, unless the key reports itself disposed right after construction, in
 * which case the return value is cleared.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncKeyFromXml : IUFunction
    {
        public string FunctionName => "enckeyfromxml";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 param", FunctionName); return;
            }

            var xml = args[0].GetSv(paramStack).ToString();

            var key = new UCryptoKey(xml);
            // Only a disposed key counts as failure here. Any exception from the constructor is
            // not caught in this method.
            if (key.IsDisposed) { stack.ResetRetVar(); return; }

            stack.SetRetVar(key, true);
        }
    }
}

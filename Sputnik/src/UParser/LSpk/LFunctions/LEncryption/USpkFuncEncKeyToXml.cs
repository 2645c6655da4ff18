/*
 * Implements enckeytoxml, which returns the XML form of a UCryptoKey. The checks match
 * enckeytobinary: a non-null, undisposed key comes first, then an optional ToBool flag for private
 * parts. That flag clears the return value when the key holds no private key.
 */
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncKeyToXml : IUFunction
    {
        public string FunctionName => "enckeytoxml";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 or 2 params", FunctionName); return;
            }

            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            var incPriv = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            if (key == null || key.IsDisposed) { stack.ResetRetVar(); return; }
            // Asking for the private parts of a public-only key fails outright rather than
            // returning just the public XML.
            if (incPriv && !key.ContainsPrivateKey()) { stack.ResetRetVar(); return; }

            var xml = key.ToXml(incPriv);
            // A null or empty XML result becomes a null script value, so callers see null rather
            // than an empty string.
            stack.SetRetVar(string.IsNullOrEmpty(xml) ? new USv() : new USv(xml, true));
        }
    }
}

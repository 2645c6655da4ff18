/*
 * Implements enccreatepass, which returns a UCryptoPass. With no arguments it returns
 * UCryptoPass.New. Otherwise it derives the pass from a password string through
 * UCryptoPass.Generate. The optional second and third arguments give the iteration count and a
 * binary salt, defaulting to 300 and a null salt. A salt of one to seven bytes is rejected with an
 * exception. A null result from Generate leaves the return value cleared.
 */
using System;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncCreatePass : IUFunction
    {
        public string FunctionName => "enccreatepass";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 0 && args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 0, 1, 2 or 3 params", FunctionName); return;
            }

            if (args.Count == 0) { stack.SetRetVar(UCryptoPass.New, true); return; }

            var passStr = args[0].GetSv(paramStack).ToString();
            // The second argument goes through ToInt32 with no range check here, so zero or
            // negative counts reach Generate as given.
            int numIts = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 300;
            byte[] salt = args.Count >= 3 ? args[2].GetSv(paramStack).ToBinary().Data : null;

            // A null salt (no third argument) and an empty salt both pass this check. For example,
            // a 4-byte salt stops here and an 8-byte one goes on.
            if (salt != null && salt.Length < 8 && salt.Length != 0)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.Exception,
                    "%s() salt must be 0 or 16 bytes", FunctionName); return;
            }

            var pass = UCryptoPass.Generate(passStr, numIts, salt);

            if (pass == null) { stack.ResetRetVar(); return; }
            stack.SetRetVar(pass, true);
        }
    }
}

/*
 * Implements encpassinfo, which reports a UCryptoPass as a script array. A null or disposed pass
 * clears the return value. Otherwise the array holds the disposal flag, the hash as a long, the
 * key and IV lengths, the key and IV bytes, and the result of IsValid.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncPassInfo : IUFunction
    {
        public string FunctionName => "encpassinfo";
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

            var p = args[0].GetSv(paramStack).GetObject<UCryptoPass>();
            if (p == null || p.IsDisposed) { stack.ResetRetVar(); return; }

            var av = new UAv();
            // IsDisposed was checked just above, so this entry records false for a pass that gets
            // here.
            av.Set("IsDisposed", new USv(p.IsDisposed));
            av.Set("Hash", new USv((long)p.Hash));
            // Lengths are stored beside the byte arrays. For example, a 32-byte key and a 16-byte
            // IV give KeyLen 32 and IvLen 16.
            av.Set("KeyLen", new USv((long)p.Key.Length));
            av.Set("IvLen", new USv((long)p.Iv.Length));
            av.Set("Key", new USv(p.Key));
            av.Set("Iv", new USv(p.Iv));
            av.Set("IsValid", new USv(p.IsValid()));
            stack.SetRetVar(av);
        }
    }
}

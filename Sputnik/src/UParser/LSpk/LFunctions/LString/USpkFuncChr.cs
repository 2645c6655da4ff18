/*
 * Implements chr, which turns one numeric argument into a single char in the range 0 to 255 and
 * returns it; a wrong argument count raises an error through the stack's handler and resets the
 * return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncChr : IUFunction
    {
        public string FunctionName => "chr";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Going through ToByte bounds the code to one byte before the char cast, so 65 returns
            // 'A'; how larger values are reduced is decided inside ToByte.
            var code = args[0].GetSv(paramStack).ToByte();
            stack.SetRetVar((char)code);
        }
    }
}

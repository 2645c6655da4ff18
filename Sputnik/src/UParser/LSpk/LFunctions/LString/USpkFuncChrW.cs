/*
 * Implements chrw, which turns one numeric argument into a single 16-bit char by way of a short
 * conversion; other argument counts raise an error.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncChrW : IUFunction
    {
        public string FunctionName => "chrw";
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

            // The short is cast straight to char, so 321 returns 'Ł', and under the default
            // unchecked context a negative value wraps, for example -1 becoming U+FFFF; what
            // ToInt16 does with values beyond the short range is decided inside that method.
            short num = args[0].GetSv(paramStack).ToInt16();
            stack.SetRetVar((char)num);
        }
    }
}

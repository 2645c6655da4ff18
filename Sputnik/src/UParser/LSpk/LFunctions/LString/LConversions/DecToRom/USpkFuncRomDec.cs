/*
 * Exposes UConvUtils.RomToDec as the one-argument script function romdec. The argument is read as
 * text, and RomToDec's result is stored as the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.DecToRom
{
    public class USpkFuncRomDec : IUFunction
    {
        #region IFunction members

        public USpkFuncRomDec() { }

        public string FunctionName
        {
            // Here too the script name differs from the helper it calls; the name is also inserted
            // into the error message below.
            get { return "romdec"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            // Built anew on every access.
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // A second dispose call returns here.
            if (IsFunctionDisposed == true) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Calling with zero or several arguments raises the error and resets the return value,
            // and RomToDec is skipped.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, 
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The input stays a string, while decrom reads its argument as a 64-bit integer.
            var str = args[0].GetSv(paramStack).ToString();
            stack.SetRetVar(UConvUtils.RomToDec(str));
        }

        #endregion
    }
}

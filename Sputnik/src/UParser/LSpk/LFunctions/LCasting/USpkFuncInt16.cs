/*
 * Script function int16 narrows its single argument through ToInt16 and returns it widened to long
 * in a new value. Only the 16-bit range survives the narrowing, even though the stored type is
 * 64-bit.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LCasting
{
    public class USpkFuncInt16 : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "int16";
            }
        }

        public bool IsFunction
        {
            get
            {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags
        {
            get
            {
                return UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed { get; set; }


        public void FunctionDispose()
        {
            if(IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every index gives a new empty value; int16 defines no default arguments.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is allowed; any other count raises the error and clears the
            // return slot.
            if(args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // After ToInt16 the value lies between -32768 and 32767, and the cast to long keeps it
            // exactly.
            stack.SetRetVar(new USv((long)args[0].GetSv(paramStack).ToInt16()));
        }
    }
}

/*
 * Script function int64 converts its single argument with ToInt64 and returns it in a new value.
 * Unlike the narrower integer casts, it applies no extra cast before wrapping.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LCasting
{
    public class USpkFuncInt64 : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "int64";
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
        /// Every index gives a new empty value; int64 defines no default arguments.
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
            // The long from ToInt64 already fits the constructor, so no narrowing or widening
            // happens here.
            stack.SetRetVar(new USv(args[0].GetSv(paramStack).ToInt64()));
        }
    }
}

/*
 * Implements hashequals, which compares two script values with UStringUtils.HashEquels and returns
 * a boolean; it needs exactly two arguments and only compares when both of them are strings.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncHashEquals : IUFunction
    {
        public string FunctionName => "hashequals";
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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var first = args[0].GetSv(paramStack);
            var second = args[1].GetSv(paramStack);
            // The type is checked before any conversion: if either value is not a String, for
            // example an Int64 5 against the string "5", the result is false without calling
            // HashEquels, so numbers or arrays never match a string through their ToString form.
            if (first.Type != USvType.String || second.Type != USvType.String)
            {
                stack.SetRetVar(false);
                return;
            }
            var stra = first.ToString();
            var strb = second.ToString();

            stack.SetRetVar(
               UStringUtils.HashEquels(stra, strb)
            );
        }
    }
}

/*
 * Implements the script function isvarnumeric. For exactly one argument it returns the value's
 * IsNumericCapable result. isvarnumber uses IsNumericOnly instead, so which values pass depends on
 * which USv check is called.
 */
using Sputnik.LUtils;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarNumeric : IUFunction
    {
        public USpkFuncIsVarNumeric()
        {
        }

        public string FunctionName => "isvarnumeric";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Only the flag is set, and the guard makes repeated disposal harmless.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Each index yields a new empty USv, since there are no defaults.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {            
            // A wrong argument count is reported through the handler, and the return value is
            // reset before returning.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var arg0 = args[0].GetSv(paramStack);        
            
            // IsNumericCapable's boolean is returned as is.
            stack.SetRetVar(arg0.IsNumericCapable());
        }
    }
}

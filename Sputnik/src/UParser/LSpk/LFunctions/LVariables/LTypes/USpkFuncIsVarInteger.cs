/*
 * Implements the script function isvarinteger. For exactly one argument it returns the value's
 * IsIntegerOnly result unchanged. Which types count as integers is decided entirely inside USv,
 * not here.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarInteger : IUFunction
    {
        public USpkFuncIsVarInteger()
        {
        }

        public string FunctionName => "isvarinteger";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Only the flag changes; repeated calls return at the guard.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// No defaults exist, so each index returns a fresh empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Any count other than one is reported through the handler, and the return value is
            // reset.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var arg0 = args[0].GetSv(paramStack);
            // The boolean from IsIntegerOnly becomes the return value as is.
            stack.SetRetVar(arg0.IsIntegerOnly());            
        }
    }
}

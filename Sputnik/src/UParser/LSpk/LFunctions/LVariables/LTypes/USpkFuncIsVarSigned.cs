/*
 * Implements the script function isvarsigned. For exactly one argument it returns the value's
 * IsSignedIntegerOnly result. Which types count as signed integers is decided inside USv, not in
 * this class.
 */
using Sputnik.LUtils;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarSigned : IUFunction
    {
        public USpkFuncIsVarSigned()
        {
        }

        public string FunctionName => "isvarsigned";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Only the flag changes, and the guard makes repeated disposal a no-op.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// With no defaults, every index yields a fresh empty USv.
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
            // IsSignedIntegerOnly's boolean becomes the return value unchanged.
            stack.SetRetVar(arg0.IsSignedIntegerOnly());
        }
    }
}

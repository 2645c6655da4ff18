/*
 * Implements enumunset(name), which deletes a whole enum from the running script's EnumList by the
 * ToStringLc form of its name. It returns true after the deletion, or false when no entry exists
 * under that name.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumUnset : IUFunction
    {
        public string FunctionName { get { return "enumunset"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        #region Disposable Destructors

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        #endregion

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            USv retVal = new USv();

            return retVal;
        }

        /// <summary>
        /// Any argument count other than one raises FunctionWrongParamCount and resets the return
        /// variable.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            // Only the presence of the key is checked here. Unlike the other enum functions, the
            // entry is deleted without first confirming that it yields a USpkEnum.
            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.SetRetVar(false);
                return;
            }

            stack.Spk.EnumList.Delete(enumName, true);
            stack.SetRetVar(true);
        }
    }
}

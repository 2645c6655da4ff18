/*
 * Implements the script function enumdel(name, key). It removes one key from a named enum
 * registered on the running script and reports through the stack's return variable whether
 * anything was removed. Both arguments are converted with ToStringLc before lookup. The name is
 * resolved first in stack.Spk.EnumList, and the key is then resolved in that enum's Vars.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumDel : IUFunction
    {
        public string FunctionName { get { return "enumdel"; } }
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
        /// Any argument count other than two raises FunctionWrongParamCount, and the return
        /// variable is reset rather than set to false.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();
            string enumKey = args[1].GetSv(paramStack).ToStringLc();

            // A missing enum, an entry that does not yield a USpkEnum and an absent key each
            // return false without changing anything. Only a key actually found in Vars is
            // deleted, after which true is returned.
            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.SetRetVar(false);
                return;
            }

            USpkEnum spkEnum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();
            if (spkEnum == null)
            {
                stack.SetRetVar(false);
                return;
            }

            if(!spkEnum.Vars.KeyExists(enumKey))
            {
                stack.SetRetVar(false);
                return;
            }

            spkEnum.Vars.Delete(enumKey, true);
            stack.SetRetVar(true);
        }
    }
}

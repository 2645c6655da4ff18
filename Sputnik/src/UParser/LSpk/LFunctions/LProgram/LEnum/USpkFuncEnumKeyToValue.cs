/*
 * Implements enumkeytovalue(name, key), which looks up the value stored under a key of a named
 * enum. Both arguments pass through ToStringLc. The enum comes from stack.Spk.EnumList and the key
 * is searched for in its Vars. A missing enum, an entry that is not a USpkEnum and an absent key
 * all reset the return variable instead of raising an error.
 */
using System.Collections.Generic;
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumKeyToValue : IUFunction
    {
        public string FunctionName { get { return "enumkeytovalue"; } }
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

            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.ResetRetVar();
                return;
            }

            USpkEnum spkEnum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();
            if (spkEnum == null)
            {
                stack.ResetRetVar();
                return;
            }

            // The filter compares the key string exactly against each entry key, and the loop
            // returns on the first match, handing that entry's value to SetRetVar. If nothing
            // matches, the loop body never runs and the reset below applies.
            foreach (KeyValuePair<string, USv> iSv in spkEnum.Vars.GetHash().Where(a => enumKey == a.Key))
            {
                stack.SetRetVar(iSv.Value);
                return;
            }

            stack.ResetRetVar();
        }
    }
}

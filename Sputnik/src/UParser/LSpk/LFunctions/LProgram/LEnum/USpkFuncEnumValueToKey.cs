/*
 * Implements enumvaluetokey(name, value), the reverse of a key lookup. The value argument is
 * converted to a 64-bit integer, and the named enum's entries are scanned for one whose value
 * converts to the same number. The first matching key is returned as a string. A missing enum, a
 * non-USpkEnum entry or no match resets the return variable.
 */
using System.Collections.Generic;
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumValueToKey : IUFunction
    {
        public string FunctionName { get { return "enumvaluetokey"; } }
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
            long enumValue = args[1].GetSv(paramStack).ToInt64();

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

            // When several keys share a value, only the first one yielded by GetHash is returned,
            // so the answer depends on that collection's enumeration order. For example, with A=1
            // and B=1, searching for 1 gives whichever of A or B comes first.
            foreach(KeyValuePair<string,USv> iSv in spkEnum.Vars.GetHash().Where(a=>enumValue == a.Value.ToInt64()))
            {
                stack.SetRetVar(iSv.Key);
                return;
            }

            stack.ResetRetVar();
        }
    }
}

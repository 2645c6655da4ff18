/*
 * Implements enumerate(name), which copies a named enum into a script associative array keyed by
 * the enum's own keys. The enum is resolved by its ToStringLc name in stack.Spk.EnumList. An
 * unknown name, or an entry that does not yield a USpkEnum, raises an error and resets the return
 * variable.
 */
using System;
using System.Collections.Generic;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumerate : IUFunction
    {
        public string FunctionName { get { return "enumerate"; } }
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
            // Exactly one argument is required; any other count raises FunctionWrongParamCount.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' does not exist", enumName);
                stack.ResetRetVar();
                return;
            }

            USpkEnum spkEmum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();

            if (spkEmum == null)
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' is corrupted!", enumName);
                stack.ResetRetVar();
                return;
            }

            USv iSv = new USv();
            iSv.SetValueArray();
            UAv iSvArr = iSv.GetArray();

            // Keys are set by name and values passed through Clone(), unlike enumvalues, which
            // pushes values by position. For example, an enum with A=1 and B=2 produces an array
            // in which A maps to 1 and B maps to 2.
            foreach (KeyValuePair<string, USv> vars in spkEmum.Vars.GetHash())
                iSvArr.Set(vars.Key, vars.Value.Clone());

            stack.SetRetVar(iSv);
        }
    }
}

/*
 * Provides the script function varstaticget, which reads a static variable of a named class. With
 * exactly two arguments, it lowercases the class and variable names, finds the class through
 * stack.Spk.FindClass and stores the value returned by that class's StaticVars.Get as the return
 * value. A wrong count or an unknown class reports an error and resets the return value instead.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncVarStaticGet : IUFunction
    {
        public USpkFuncVarStaticGet()
        {
        }

        public string FunctionName
        {
            get { return "varstaticget"; }
        }

        public bool IsFunction
        {
            get { return true; }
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
            get { return UFunctionFlags.None; }
        }
        #region IDisposable Members

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (this.IsFunctionDisposed)
            {
                return;
            }
            this.IsFunctionDisposed = true;
        }
        #endregion

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }
            // Lowercasing both names means any casing the script uses maps to the same class and
            // variable key.
            string className = args[0].GetSv(paramStack).ToStringLc();
            string varName = args[1].GetSv(paramStack).ToStringLc();
            // Both names are evaluated before the lookup, so both argument expressions run even
            // when the class turns out not to exist.
            var cls = stack.Spk.FindClass(className, stack);
            if (cls == null)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find the class %s", this.FunctionName, className);
                stack.ResetRetVar();
                return;
            }
            // No KeyExists check is made, so for an absent name the result is whatever
            // StaticVars.Get yields for it.
            USv varSv = cls.StaticVars.Get(varName);
            stack.SetRetVar(varSv);
        }
    }
}

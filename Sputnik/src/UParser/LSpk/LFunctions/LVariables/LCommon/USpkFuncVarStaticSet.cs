/*
 * Provides the script function varstaticset, which writes a static variable of a named class. With
 * exactly three arguments, it lowercases the class and variable names, evaluates the new value and
 * finds the class through stack.Spk.FindClass. It then stores the value with StaticVars.Set and
 * returns true. A wrong count or an unknown class reports an error and resets the return value
 * instead.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncVarStaticSet : IUFunction
    {
        public USpkFuncVarStaticSet()
        {
        }

        public string FunctionName
        {
            get { return "varstaticset"; }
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
            if (args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", this.FunctionName);
                stack.ResetRetVar();
                return;
            }
            // Names are lowercased like in varstaticget and unsetstatic, so all three functions
            // address the same keys.
            string className = args[0].GetSv(paramStack).ToStringLc();
            string varName = args[1].GetSv(paramStack).ToStringLc();
            // The new value is evaluated before the class lookup, so its expression runs even if
            // the class is then not found.
            USv newSv = args[2].GetSv(paramStack);
            var cls = stack.Spk.FindClass(className, stack);
            if (cls == null)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find the class %s", this.FunctionName, className);
                stack.ResetRetVar();
                return;
            }
            // Set is called whether or not KeyExists would report the name, unlike unsetstatic,
            // which checks first.
            cls.StaticVars.Set(varName, newSv);
            stack.SetRetVar(true);
        }
    }
}

/*
 * Provides the script function unsetstatic, which takes a class name and a static variable name,
 * both lowercased. It looks the class up through stack.Spk.FindClass and, if the variable is
 * present in the class's StaticVars, passes its value to USpk.DisposeSv. A missing variable is not
 * an error, and the function still returns true. A wrong argument count or an unknown class
 * reports an error and resets the return value.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncUnsetStatic : IUFunction
    {
        public USpkFuncUnsetStatic()
        {
        }

        public string FunctionName
        {
            get { return "unsetstatic"; }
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
            // Both names are lowercased, so differently cased spellings passed by the script
            // become the same lookup key.
            string className = args[0].GetSv(paramStack).ToStringLc();
            string varName = args[1].GetSv(paramStack).ToStringLc();
            var cls = stack.Spk.FindClass(className, stack);
            // An unknown class is reported as FunctionWrongParamType, and nothing in StaticVars is
            // touched.
            if (cls == null)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find the class %s", this.FunctionName, className);
                stack.ResetRetVar();
                return;
            }
            // The KeyExists check keeps Get from being called for a name the class doesn't list.
            // The entry's value is disposed, but the key itself is not removed by this code.
            if (cls.StaticVars.KeyExists(varName))
            {
                USv varSv = cls.StaticVars.Get(varName);
                USpk.DisposeSv(varSv);
            }
            stack.SetRetVar(true);
        }
    }
}

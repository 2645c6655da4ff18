/*
 * Provides the script function ubound. Given exactly one argument, it evaluates it on the
 * parameter stack and returns whatever that value's own UBound method yields, so the bound's
 * meaning is decided by the value type. A wrong argument count reports FunctionWrongParamCount.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncUBound : IUFunction
    {
        public USpkFuncUBound()
        {
        }

        public string FunctionName
        {
            get { return "ubound"; }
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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                // Like lbound, the error path stores 0 instead of resetting the return value, so
                // callers still receive a number.
                stack.SetRetVar(0);
                return;
            }
            var a = args[0].GetSv(paramStack);
            // Any value type is passed straight to UBound; no type check is made here.
            stack.SetRetVar(a.UBound());
        }
    }
}

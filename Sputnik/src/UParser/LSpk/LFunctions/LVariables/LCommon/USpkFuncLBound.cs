/*
 * Provides the script function lbound. Given exactly one argument, it evaluates it on the
 * parameter stack and returns the result of that value's own LBound method, leaving the meaning of
 * the bound to the value type. A wrong argument count reports FunctionWrongParamCount.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncLBound : IUFunction
    {
        public USpkFuncLBound()
        {
        }

        public string FunctionName
        {
            get { return "lbound"; }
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
                // Unlike the predicate functions, this error path stores 0 rather than resetting
                // the return value, so the caller gets a number either way.
                stack.SetRetVar(0);
                return;
            }
            var a = args[0].GetSv(paramStack);
            // No type check happens here; any value type is passed to LBound as it is.
            stack.SetRetVar(a.LBound());
        }
    }
}

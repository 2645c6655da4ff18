/*
 * Provides the script function isintegercapable. With exactly one argument, it evaluates that
 * argument on the parameter stack and returns the bool from the value's own IsIntegerCapable test.
 * Which types and strings qualify is decided by the value type, not in this function. A wrong
 * argument count reports FunctionWrongParamCount and resets the return value before any argument
 * is read.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsIntegerCapable : IUFunction
    {
        public USpkFuncIsIntegerCapable()
        {
        }

        public string FunctionName
        {
            get { return "isintegercapable"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                // Hands out a new, empty argument descriptor on every read; FunctionExecute does
                // the count check itself.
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
            // Ignores the index and both stacks and returns a fresh default value on each call.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }
            var a = args[0].GetSv(paramStack);
            stack.SetRetVar(a.IsIntegerCapable());
        }
    }
}

/*
 * Reports, as the script function isposinf, whether one argument is positive infinity. It checks
 * for exactly one argument, evaluates it on the parameter stack and switches on its type. Float
 * and double values use Single or Double IsPositiveInfinity, and strings are parsed with
 * UStringUtils.StringToNumber before the double test. Integer types and every other unlisted type
 * fall through to false.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsPosInf : IUFunction
    {
        public USpkFuncIsPosInf()
        {
        }

        public string FunctionName
        {
            get { return "isposinf"; }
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
            // With the wrong count, the error is reported, the return value reset and the method
            // returns before args[0] is read.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }
            var a = args[0].GetSv(paramStack);
            switch (a.Type)
            {
                case USvType.Float:
                    {
                        // A float of positive infinity gives true. Negative infinity and NaN give
                        // false, since the library test checks the sign as well.
                        stack.SetRetVar(Single.IsPositiveInfinity(a.ToFloat()));
                        return;
                    }
                case USvType.Double:
                    {
                        stack.SetRetVar(Double.IsPositiveInfinity(a.ToDouble()));
                        return;
                    }
                case USvType.String:
                    {
                        int intVal;
                        long longVal;
                        double doubleVal;
                        // The parsed double is tested only when both the IsNumber and Double flags
                        // are set. Every other parse result breaks to the false result.
                        UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber(a.ToString(), out intVal, out longVal, out doubleVal);
                        if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0
                            && (numberInfo & UStringUtils.NumberInfo.Double) != 0)
                            
                        {
                            stack.SetRetVar(Double.IsPositiveInfinity(doubleVal));
                            return;
                        }
                        break;
                    }
            }
            // Shared false result for unlisted types and strings without both number flags.
            stack.SetRetVar(false);
        }
    }
}

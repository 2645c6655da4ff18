/*
 * Reports, as the script function isinf, whether one argument is infinite in either direction.
 * After checking for exactly one argument, it evaluates it on the parameter stack and switches on
 * its type. Float and double values use the matching Single or Double IsInfinity test, and strings
 * are first parsed with UStringUtils.StringToNumber. Integer, bool, char and all other types are
 * not listed and fall through to false.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsInf : IUFunction
    {
        public USpkFuncIsInf()
        {
        }

        public string FunctionName
        {
            get { return "isinf"; }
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
            // A wrong count reports FunctionWrongParamCount, clears the return value and returns
            // before args[0] is touched.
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
                        // Positive and negative infinity both give true here; finite values and
                        // NaN give false.
                        stack.SetRetVar(Single.IsInfinity(a.ToFloat()));
                        return;
                    }
                case USvType.Double:
                    {
                        stack.SetRetVar(Double.IsInfinity(a.ToDouble()));
                        return;
                    }
                case USvType.String:
                    {
                        int intVal;
                        long longVal;
                        double doubleVal;
                        // Only a string flagged as both IsNumber and Double is tested. intVal and
                        // longVal are filled but unused, and any other parse outcome breaks out to
                        // the false result.
                        UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber(a.ToString(), out intVal, out longVal, out doubleVal);
                        if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0
                            && (numberInfo & UStringUtils.NumberInfo.Double) != 0)
                            
                        {
                            stack.SetRetVar(Double.IsInfinity(doubleVal));
                            return;
                        }
                        break;
                    }
            }
            // Shared false result for unlisted types and for strings that are not flagged as
            // doubles.
            stack.SetRetVar(false);
        }
    }
}

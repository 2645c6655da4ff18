/*
 * Provides the script function isnormal, which hands one floating-point argument to
 * UMathUtils.IsNormal. After requiring exactly one argument, it evaluates it on the parameter
 * stack and switches on its type. Float values use the single-precision overload, double values
 * the double one, and strings are parsed with UStringUtils.StringToNumber and tested as doubles.
 * Integer, bool, char and all other unlisted types fall through to false without calling
 * UMathUtils.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsNormal : IUFunction
    {
        public USpkFuncIsNormal()
        {
        }

        public string FunctionName
        {
            get { return "isnormal"; }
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
            // A wrong count reports FunctionWrongParamCount, resets the return value and stops
            // before any argument is evaluated.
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
                        // Floats keep their own width, so the single-precision overload of
                        // IsNormal decides for them.
                        stack.SetRetVar(UMathUtils.IsNormal(a.ToFloat()));
                        return;
                    }
                case USvType.Double:
                    {
                        stack.SetRetVar(UMathUtils.IsNormal(a.ToDouble()));
                        return;
                    }
                case USvType.String:
                    {
                        int intVal;
                        long longVal;
                        double doubleVal;
                        // Both the IsNumber and Double flags must be set for doubleVal to be
                        // tested. Otherwise the case breaks out, and intVal and longVal are left
                        // unused.
                        UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber(a.ToString(), out intVal, out longVal, out doubleVal);
                        if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0
                            && (numberInfo & UStringUtils.NumberInfo.Double) != 0)
                            
                        {
                            stack.SetRetVar(UMathUtils.IsNormal(doubleVal));
                            return;
                        }
                        break;
                    }
            }
            // Shared false result for unlisted types and strings that are not flagged as doubles.
            stack.SetRetVar(false);
        }
    }
}

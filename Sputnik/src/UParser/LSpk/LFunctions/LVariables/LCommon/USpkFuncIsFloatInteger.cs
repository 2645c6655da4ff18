/*
 * Answers whether one script argument holds a whole-number value, as the function isfloatinteger.
 * FunctionExecute checks for exactly one argument, reads it from the parameter stack and
 * dispatches on its type. Integer-like types answer true at once, float and double values go to
 * UMathUtils.IsFloatInteger, and strings are first parsed with UStringUtils.StringToNumber. Every
 * other type, and every string not flagged as a double, ends at the shared false result.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncIsFloatInteger : IUFunction
    {
        public USpkFuncIsFloatInteger()
        {
        }

        public string FunctionName
        {
            get { return "isfloatinteger"; }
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
                stack.ResetRetVar();
                return;
            }
            var a = args[0].GetSv(paramStack);
            // Bool, Char, Int64, UInt64, IntPtr and UIntPtr cannot hold a fraction, so they answer
            // true without any conversion. For example, an Int64 of 7 returns true straight from
            // this case.
            switch (a.Type)
            {
                case USvType.Bool:
                case USvType.Char:
                case USvType.Int64:
                case USvType.UInt64:
                case USvType.IntPtr:
                case USvType.UIntPtr:
                    {
                        stack.SetRetVar(true);
                        return;
                    }
                case USvType.Float:
                    {
                        stack.SetRetVar(UMathUtils.IsFloatInteger(a.ToFloat()));
                        return;
                    }
                case USvType.Double:
                    {
                        stack.SetRetVar(UMathUtils.IsFloatInteger(a.ToDouble()));
                        return;
                    }
                case USvType.String:
                    {
                        int intVal;
                        long longVal;
                        double doubleVal;
                        UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber(a.ToString(), out intVal, out longVal, out doubleVal);
                        // Both the IsNumber and Double flags must be set for doubleVal to be used.
                        // If either is missing, intVal and longVal are ignored and the case breaks
                        // out to the false result, even for text that parsed as an integer.
                        if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0
                            && (numberInfo & UStringUtils.NumberInfo.Double) != 0)
                            
                        {
                            stack.SetRetVar(UMathUtils.IsFloatInteger(doubleVal));
                            return;
                        }
                        break;
                    }
            }
            // Reached by any type not listed above and by strings that failed the flag test.
            stack.SetRetVar(false);
        }
    }
}

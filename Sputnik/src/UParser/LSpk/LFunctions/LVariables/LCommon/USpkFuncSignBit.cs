/*
 * Reports, as the script function signbit, the sign bit of one argument through the
 * UMathUtils.SignBit overloads. FunctionExecute checks for exactly one argument, evaluates it on
 * the parameter stack and dispatches on its type. Unsigned types, bool and char answer false
 * directly. Signed integers go through ToInt64, float and double keep their own width, and strings
 * are parsed first. Anything unlisted ends at false.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
    public class USpkFuncSignBit : IUFunction
    {
        public USpkFuncSignBit()
        {
        }

        public string FunctionName
        {
            get { return "signbit"; }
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
            // A wrong count reports FunctionWrongParamCount, resets the return value and returns
            // before any argument is evaluated.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
                stack.ResetRetVar();
                return;
            }
            var a = args[0].GetSv(paramStack);
            // Bool, Char, UInt64 and UIntPtr skip UMathUtils entirely and answer false without
            // converting the value.
            switch (a.Type)
            {
                case USvType.Bool:
                case USvType.Char:
                case USvType.UInt64:
                case USvType.UIntPtr:
                    {
                        stack.SetRetVar(false);
                        return;
                    }
                // IntPtr shares the Int64 path, so a pointer-sized value is widened with ToInt64
                // before its sign is read.
                case USvType.Int64:
                case USvType.IntPtr:
                    {
                        stack.SetRetVar(UMathUtils.SignBit(a.ToInt64()));
                        return;
                    }
                case USvType.Float:
                    {
                        // Float and double are not widened or narrowed; each reaches the SignBit
                        // overload for its own width.
                        stack.SetRetVar(UMathUtils.SignBit(a.ToFloat()));
                        return;
                    }
                case USvType.Double:
                    {
                        stack.SetRetVar(UMathUtils.SignBit(a.ToDouble()));
                        return;
                    }
                case USvType.String:
                    {
                        int intVal;
                        long longVal;
                        double doubleVal;
                        UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber(a.ToString(), out intVal, out longVal, out doubleVal);
                        // The parsed kind picks the overload in a fixed order: Double first, then
                        // LongInteger, then Integer. If several flags are set, the double reading
                        // wins and the integer outputs are ignored.
                        if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberInfo & UStringUtils.NumberInfo.Double) != 0)
                            {
                                stack.SetRetVar(UMathUtils.SignBit(doubleVal));
                                return;
                            }
                            if ((numberInfo & UStringUtils.NumberInfo.LongInteger) != 0)
                            {
                                stack.SetRetVar(UMathUtils.SignBit(longVal));
                                return;
                            }
                            if ((numberInfo & UStringUtils.NumberInfo.Integer) != 0)
                            {
                                stack.SetRetVar(UMathUtils.SignBit(intVal));
                                return;
                            }
                        }
                        // A string that is not a number, or a number carrying none of the three
                        // kind flags, breaks out here to the false result.
                        break;
                    }
            }
            // Shared false result for unlisted types and unparsed strings.
            stack.SetRetVar(false);
        }
    }
}

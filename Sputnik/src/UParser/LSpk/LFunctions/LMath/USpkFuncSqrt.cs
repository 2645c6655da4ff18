/*
 * Implements the sqrt script function for one argument. The argument is converted according to its
 * script type and passed to a UMathUtils.Sqrt overload: signed values as Int64, unsigned values as
 * UInt64, and floating values as double. Strings are parsed with UStringUtils.StringToNumber
 * first. Other types, and strings that are not numbers, give 0.0.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncSqrt : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "sqrt"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        /// <summary>
        /// Only written by FunctionDispose; execution does not depend on it.
        /// </summary>
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is required; otherwise the return variable is cleared and a
            // parameter-count error is reported.
            if (args.Count != 1)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 1 param",
                                 FunctionName);
                return;
            }

            //get the param
            USv sv1 = args[0].GetSv(paramStack);

            switch (sv1.Type)
            {
                case USvType.Bool:
                // Bool goes through ToInt64, so it uses the signed integer overload.
                case USvType.Int64: stack.SetRetVar(UMathUtils.Sqrt(sv1.ToInt64())); break;

                case USvType.Char:
                // Char goes through ToUInt64, so it uses the unsigned overload.
                case USvType.UInt64: stack.SetRetVar(UMathUtils.Sqrt(sv1.ToUInt64())); break;

                // Pointer-sized values are read with ToInt64 and ToUInt64, so they share the
                // 64-bit overloads rather than having their own.
                case USvType.IntPtr: stack.SetRetVar(UMathUtils.Sqrt(sv1.ToInt64())); break;
                case USvType.UIntPtr: stack.SetRetVar(UMathUtils.Sqrt(sv1.ToUInt64())); break;

                case USvType.Float:
                case USvType.Double: stack.SetRetVar(UMathUtils.Sqrt(sv1.ToDouble())); break;

                case USvType.String:
                    {
                        int i;
                        long l;
                        double d;
                        // The flags choose which parsed value is used, with Double tested before
                        // LongInteger and LongInteger before Integer.
                        UStringUtils.NumberInfo numberType = UStringUtils.StringToNumber(sv1.ToString(), out i, out l, out d);
                        if ((numberType & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberType & UStringUtils.NumberInfo.Double) != 0)
                            { stack.SetRetVar(UMathUtils.Sqrt(d)); break; }

                            if ((numberType & UStringUtils.NumberInfo.LongInteger) != 0)
                            { stack.SetRetVar(UMathUtils.Sqrt(l)); break; }

                            if ((numberType & UStringUtils.NumberInfo.Integer) != 0)
                            { stack.SetRetVar(UMathUtils.Sqrt(i)); break; }
                        }
                    }
                    //flow to default in case the string is not a valid number
                    stack.SetRetVar(0.0);
                    break;

                default:
                    //binary, etc.
                    stack.SetRetVar(0.0);
                    break;
            }
        }
        #endregion
    }
}

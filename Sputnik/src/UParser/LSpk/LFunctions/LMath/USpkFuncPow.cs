/*
 * Implements the pow script function for two arguments, base and exponent. The exponent is always
 * converted to double. The base picks the UMathUtils.Pow overload from its script type, so integer
 * bases are passed as integers and not widened. Strings are parsed with
 * UStringUtils.StringToNumber before choosing an overload. Other types, and strings that are not
 * numbers, give 0.0.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncPow : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "pow"; }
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
        /// Set once by FunctionDispose; FunctionExecute does not check it.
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
            // Exactly two arguments are required; any other count clears the return variable and
            // reports the error through the stack's handler.
            if (args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 2 params",
                                 FunctionName);
                return;
            }

            //get the params
            USv sv1 = args[0].GetSv(paramStack);
            // The exponent is evaluated and converted before the base's type is examined, so it is
            // read even when the base later falls to the 0.0 result.
            double exponent = args[1].GetSv(paramStack).ToDouble();

            switch (sv1.Type)
            {
                case USvType.Bool:
                // Bool goes down the signed path, so a true base acts through ToInt64 rather than
                // as a separate boolean case.
                case USvType.Int64: stack.SetRetVar(UMathUtils.Pow(sv1.ToInt64(), exponent)); break;

                case USvType.Char:
                // Char goes down the unsigned path and is passed as UInt64.
                case USvType.UInt64: stack.SetRetVar(UMathUtils.Pow(sv1.ToUInt64(), exponent)); break;

                case USvType.IntPtr: stack.SetRetVar(UMathUtils.Pow(sv1.ToIntPtr(), exponent)); break;
                case USvType.UIntPtr: stack.SetRetVar(UMathUtils.Pow(sv1.ToUIntPtr(), exponent)); break;

                case USvType.Float:
                case USvType.Double: stack.SetRetVar(UMathUtils.Pow(sv1.ToDouble(), exponent)); break;

                case USvType.String:
                    {
                        int i;
                        long l;
                        double d;
                        // The flags pick the parsed form. Double is tested first, then
                        // LongInteger, then Integer, so the first matching flag decides which Pow
                        // overload runs.
                        UStringUtils.NumberInfo numberType = UStringUtils.StringToNumber(sv1.ToString(), out i, out l, out d);
                        if ((numberType & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberType & UStringUtils.NumberInfo.Double) != 0)
                            { stack.SetRetVar(UMathUtils.Pow(d, exponent)); break; }

                            if ((numberType & UStringUtils.NumberInfo.LongInteger) != 0)
                            { stack.SetRetVar(UMathUtils.Pow(l, exponent)); break; }

                            if ((numberType & UStringUtils.NumberInfo.Integer) != 0)
                            { stack.SetRetVar(UMathUtils.Pow(i, exponent)); break; }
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

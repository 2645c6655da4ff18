/*
 * Implements the round script function for a value and an optional precision. The value's script
 * type picks the UMathUtils.Round overload, and strings are parsed with
 * UStringUtils.StringToNumber first. Every call passes the argument count, the value and the
 * precision, in that order. Other types, and strings that are not numbers, give 0.0.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRound : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "round"; }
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

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns a new empty value for any index; the omitted precision is supplied in
        /// FunctionExecute instead.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only one or two arguments are accepted; any other count resets the return variable
            // and reports the error.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 1 or 2 params",
                                 FunctionName);
                return;
            }

            //get the param
            int cnt = args.Count;
            USv sv1 = args[0].GetSv(paramStack);
            // With one argument the precision is 0; the 0f literal is widened to double 0.0.
            double precission = (cnt == 2) ? args[1].GetSv(paramStack).ToDouble() : 0f;

            switch (sv1.Type)
            {
                case USvType.Bool:
                // Passing cnt lets Round tell round(x) from round(x, 0), since the precision is 0
                // in both cases. Bool shares this signed path.
                case USvType.Int64: stack.SetRetVar(UMathUtils.Round(cnt, sv1.ToInt64(), precission)); break;

                case USvType.Char:
                // Char shares the unsigned path and is passed as UInt64.
                case USvType.UInt64: stack.SetRetVar(UMathUtils.Round(cnt, sv1.ToUInt64(), precission)); break;

                case USvType.IntPtr: stack.SetRetVar(UMathUtils.Round(cnt, sv1.ToIntPtr(), precission)); break;
                case USvType.UIntPtr: stack.SetRetVar(UMathUtils.Round(cnt, sv1.ToUIntPtr(), precission)); break;

                case USvType.Float:
                case USvType.Double: stack.SetRetVar(UMathUtils.Round(cnt, sv1.ToDouble(), precission)); break;

                case USvType.String:
                    {
                        int i;
                        long l;
                        double d;
                        // Double is tested before LongInteger and Integer, so the first flag that
                        // matches decides which parsed value is rounded.
                        UStringUtils.NumberInfo numberType = UStringUtils.StringToNumber(sv1.ToString(), out i, out l, out d);
                        if ((numberType & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberType & UStringUtils.NumberInfo.Double) != 0)
                            { stack.SetRetVar(UMathUtils.Round(cnt, d, precission)); break; }

                            if ((numberType & UStringUtils.NumberInfo.LongInteger) != 0)
                            { stack.SetRetVar(UMathUtils.Round(cnt, l, precission)); break; }

                            if ((numberType & UStringUtils.NumberInfo.Integer) != 0)
                            { stack.SetRetVar(UMathUtils.Round(cnt, i, precission)); break; }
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

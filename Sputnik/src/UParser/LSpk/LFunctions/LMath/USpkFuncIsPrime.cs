/*
 * Implements the isprime script function for one argument. The value is converted to its own
 * script type and passed to the UMathUtils.IsPrime overload for that type. Every numeric type has
 * a separate branch, so Float is read through ToFloat rather than being widened to double. Strings
 * are parsed first. Non-numeric strings and other types such as binary give false.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncIsPrime : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "isprime"; }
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

        /// <summary>
        /// Idempotent: after the first call the flag is already set and the method returns
        /// immediately.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Gives a new empty value for every index, so the single parameter has no default.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is accepted; otherwise the return variable is reset and a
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
                // Each branch calls the overload for its converted type, so Bool reaches IsPrime
                // as a bool and Char as a char rather than as a widened integer.
                case USvType.Char: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToChar())); break;
                case USvType.Bool: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToBool())); break;
                case USvType.Int64: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToInt64())); break;
                case USvType.UInt64: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToUInt64())); break;
                case USvType.IntPtr: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToIntPtr())); break;
                case USvType.UIntPtr: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToUIntPtr())); break;
                case USvType.Float: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToFloat())); break;
                case USvType.Double: stack.SetRetVar(UMathUtils.IsPrime(sv1.ToDouble())); break;

                case USvType.String:
                    {
                        int i;
                        long l;
                        double d;
                        // Double is checked before LongInteger and Integer, so a string whose
                        // flags include Double is always tested through the double overload.
                        UStringUtils.NumberInfo numberType = UStringUtils.StringToNumber(sv1.ToString(), out i, out l, out d);
                        if ((numberType & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberType & UStringUtils.NumberInfo.Double) != 0)
                            { stack.SetRetVar(UMathUtils.IsPrime(d)); break; }

                            if ((numberType & UStringUtils.NumberInfo.LongInteger) != 0)
                            { stack.SetRetVar(UMathUtils.IsPrime(l)); break; }

                            if ((numberType & UStringUtils.NumberInfo.Integer) != 0)
                            { stack.SetRetVar(UMathUtils.IsPrime(i)); break; }
                        }
                    }
                    //flow to default in case the string is not a valid number
                    stack.SetRetVar(false);
                    break;

                default:
                    //binary, etc.
                    stack.SetRetVar(false);
                    break;
            }
        }
        #endregion
    }
}

/*
 * Implements the floor script function for one argument and picks the result's form from the
 * argument's script type. Integer-like values are converted but not floored, and floating values
 * go through UMathUtils.Floor. Strings are first parsed with UStringUtils.StringToNumber. Any
 * other type, or a string that does not parse as a number, yields 0.0.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncFloor : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "floor"; }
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
        /// Set by FunctionDispose; nothing else in this class reads it.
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
                // Bool shares the signed path, so true or false comes back as a 64-bit signed
                // integer with no flooring applied.
                case USvType.Int64: stack.SetRetVar(sv1.ToInt64()); break;

                case USvType.Char:
                // Char shares the unsigned path and returns its value as UInt64.
                case USvType.UInt64: stack.SetRetVar(sv1.ToUInt64()); break;

                // Pointer-sized values are returned in their own pointer type, unchanged, since an
                // integer is already its own floor.
                case USvType.IntPtr: stack.SetRetVar(sv1.ToIntPtr()); break;
                case USvType.UIntPtr: stack.SetRetVar(sv1.ToUIntPtr()); break;

                case USvType.Float:
                case USvType.Double: stack.SetRetVar(UMathUtils.Floor(sv1.ToDouble())); break;

                case USvType.String:
                    {
                        int i;
                        long l;
                        double d;
                        // The returned flags decide which of the out values i, l or d is used.
                        // Double is tested first, then LongInteger, then Integer, so a string
                        // carrying more than one of these flags takes the first match.
                        UStringUtils.NumberInfo numberType = UStringUtils.StringToNumber(sv1.ToString(), out i, out l, out d);
                        if ((numberType & UStringUtils.NumberInfo.IsNumber) != 0)
                        {
                            if ((numberType & UStringUtils.NumberInfo.Double) != 0)
                            { stack.SetRetVar(UMathUtils.Floor(d)); break; }

                            if ((numberType & UStringUtils.NumberInfo.LongInteger) != 0)
                            { stack.SetRetVar(l); break; }

                            if ((numberType & UStringUtils.NumberInfo.Integer) != 0)
                            { stack.SetRetVar(i); break; }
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

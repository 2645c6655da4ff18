/*
 * Exposes abs, which takes exactly one argument and sets the return variable to its absolute
 * value. It dispatches on the argument's runtime type so that numeric inputs keep their own type.
 * Strings are parsed into a number first. Unparsable strings and any type not listed yield 0 as a
 * double.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncAbs : IUFunction
    {
        public string FunctionName
        {
            get
            {
                return "abs";
            }
        }

        public bool IsFunction
        {
            get
            {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                USpkFunctionArgs args = new();
                return args;
            }
        }

        public LEnums.UFunctionFlags FunctionFlags
        {
            get
            {
                return LEnums.UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                // With any count other than one, the return variable is reset and an error is
                // raised; execution stops before the argument is evaluated.
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                    UError.FunctionWrongParamCount,
                    "%s() requires 1 param",
                    FunctionName);
                return;
            }

            USv value = args[0].GetSv(paramStack);

            // Each numeric case converts to its matching CLR type and calls the UMathUtils.Abs
            // overload for that type, so the result type follows the input: an Int64 stays a long
            // and a Float stays a float.
            switch (value.Type)
            {
                case USvType.Bool:
                    stack.SetRetVar(UMathUtils.Abs(value.ToBool()));
                    break;
                case USvType.Int64:
                    stack.SetRetVar(UMathUtils.Abs(value.ToInt64()));
                    break;
                case USvType.Char:
                    stack.SetRetVar(UMathUtils.Abs(value.ToChar()));
                    break;
                case USvType.UInt64:
                    stack.SetRetVar(UMathUtils.Abs(value.ToUInt64()));
                    break;
                case USvType.IntPtr:
                    stack.SetRetVar(UMathUtils.Abs(value.ToIntPtr()));
                    break;
                case USvType.UIntPtr:
                    stack.SetRetVar(UMathUtils.Abs(value.ToUIntPtr()));
                    break;
                case USvType.Float:
                    stack.SetRetVar(UMathUtils.Abs(value.ToFloat()));
                    break;
                case USvType.Double:
                    stack.SetRetVar(UMathUtils.Abs(value.ToDouble()));
                    break;
                case USvType.String:
                    // StringToNumber returns flag bits describing the parsed number and hands back
                    // int, long and double candidates through the out parameters.
                    UStringUtils.NumberInfo type = UStringUtils.StringToNumber(value.ToString(), out var iVal, out var lVal, out var dVal);

                    if ((type & UStringUtils.NumberInfo.IsNumber) != 0)
                    {
                        // Double is tested before LongInteger and Integer, so a string carrying
                        // both the Double and an integer flag returns the absolute value of the
                        // double reading.
                        if ((type & UStringUtils.NumberInfo.Double) != 0)
                        {
                            stack.SetRetVar(UMathUtils.Abs(dVal));
                            break;
                        }
                        if ((type & UStringUtils.NumberInfo.LongInteger) != 0)
                        {
                            stack.SetRetVar(UMathUtils.Abs(lVal));
                            break;
                        }
                        if ((type & UStringUtils.NumberInfo.Integer) != 0)
                        {
                            stack.SetRetVar(UMathUtils.Abs(iVal));
                            break;
                        }
                    }

                    // Reached when the string is not a number or carries none of the three tested
                    // kind flags; each successful branch above breaks out of the switch and skips
                    // this fallback.
                    stack.SetRetVar(0d);
                    break;
                default:
                    // Any type without its own case falls through to here, so the result is a
                    // double zero rather than an error.
                    stack.SetRetVar(0d);
                    break;
            }
        }
    }
}

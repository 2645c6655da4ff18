/*
 * Provides the one-argument script function "ispoweroftwo". The argument is converted according to
 * its runtime type and passed to the matching UMathUtils.IsPowerOfTwo overload, whose result
 * becomes the stack's return value. Strings are parsed, and the parsed value's type picks the
 * overload. Unhandled types and non-numeric strings set 0.0 as the return value rather than a
 * boolean.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncIsPowerOfTwo : IUFunction
  {
    public USpkFuncIsPowerOfTwo() { }
    public string FunctionName {
        get { return "ispoweroftwo"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Each read builds a new, empty argument description.
    /// </summary>
    public USpkFunctionArgs FunctionArgs {
        get {
            USpkFunctionArgs r = new USpkFunctionArgs();
            return r;
        }
    }

    public UFunctionFlags FunctionFlags {
        get { return UFunctionFlags.None; }
    }

    public bool IsFunctionDisposed { get; set; }

    /// <summary>
    /// Disposal only sets the flag, once.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// An empty value is returned for any index.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // A count other than one resets the return slot, raises FunctionWrongParamCount, and
        // returns without evaluating the argument.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        USv p = args[0].GetSv(paramStack);
        switch (p.Type) {
        case USvType.Bool:
            // Bool is checked as a byte through ToByte, not as a bool.
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToByte()));
            return;
        case USvType.Int64:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToInt64()));
            return;
        case USvType.Char:
            // Char is cast to ushort, so the unsigned 16-bit overload handles it.
            stack.SetRetVar(UMathUtils.IsPowerOfTwo((ushort)p.ToChar()));
            return;
        case USvType.UInt64:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToUInt64()));
            return;
        case USvType.IntPtr:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToIntPtr()));
            return;
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToUIntPtr()));
            return;
        // Float and Double use their own floating-point overloads rather than being converted to
        // an integer.
        case USvType.Float:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToFloat()));
            return;
        case USvType.Double:
            stack.SetRetVar(UMathUtils.IsPowerOfTwo(p.ToDouble()));
            return;
        case USvType.String:
            // Double is tested before LongInteger, and LongInteger before Integer. The chosen vd,
            // vl or vi keeps its parsed type, so the double, long or int overload is used.
            var ni = UStringUtils.StringToNumber(p.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.IsPowerOfTwo(vd));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.IsPowerOfTwo(vl));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.IsPowerOfTwo(vi));
                    return;
                }
            }
            break;
        }
        // The 0.0 fallback is a number rather than a boolean.
        stack.SetRetVar(0.0);
    }
  }
}

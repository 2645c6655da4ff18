/*
 * Provides the one-argument script function "bitswap". Unlike the trigonometric functions, every
 * numeric type is handed to UMathUtils.BitSwap in its own width, so the overload chosen matches
 * the argument's runtime type. The result is stored as the stack's return value. Strings are
 * parsed and the parsed value's own type picks the overload. Anything unhandled yields 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncBitSwap : IUFunction
  {
    public USpkFuncBitSwap() { }
    public string FunctionName {
        get { return "bitswap"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// A new, empty argument description is built on every read.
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
    /// Only sets the flag. Repeated calls return early.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// Supplies an empty value for every index.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // Any count other than one resets the return slot, raises FunctionWrongParamCount, and
        // returns before the argument is read.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        var p = args[0].GetSv(paramStack);
        switch (p.Type) {
        // Each case converts to the exact type it names, so no value is widened. A Char reaches
        // the char overload, a Bool the bool overload, an Int64 the long overload, and so on.
        // Float is kept separate from Double as well.
        case USvType.Char:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToChar()));
            return;
        case USvType.Bool:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToBool()));
            return;
        case USvType.Int64:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToInt64()));
            return;
        case USvType.UInt64:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToUInt64()));
            return;
        case USvType.IntPtr:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToIntPtr()));
            return;
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToUIntPtr()));
            return;
        case USvType.Float:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToFloat()));
            return;
        case USvType.Double:
            stack.SetRetVar(UMathUtils.BitSwap(p.ToDouble()));
            return;
        case USvType.String:
            // The parsed value keeps its parsed type. vd goes to the double overload, vl to the
            // long overload and vi to the int overload. Double is tested before LongInteger, and
            // LongInteger before Integer.
            var ni = UStringUtils.StringToNumber(p.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.BitSwap(vd));
                    return;
                } 
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.BitSwap(vl));
                    return;
                } 
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.BitSwap(vi));
                    return;
                } 
            }
            break;
        }
        // The fallback is 0.0 for every unhandled input, independent of the argument's type.
        stack.SetRetVar(0.0);
    }
  }
}

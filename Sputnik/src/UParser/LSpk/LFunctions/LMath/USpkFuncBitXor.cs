/*
 * Provides the variadic script function "bitxor", which takes two or more arguments.
 * FunctionExecute evaluates all arguments into one array. The first value's runtime type decides
 * which typed array every argument is converted to. That array is passed to the matching
 * UMathUtils.BitXor overload, and the result becomes the return value. A string first value is
 * parsed only to choose the array type. Unhandled cases yield 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncBitXor : IUFunction
  {
    public USpkFuncBitXor() { }
    public string FunctionName {
        get { return "bitxor"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Each read creates a new, empty argument description.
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
    /// Disposal just sets the flag once.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// Returns an empty value for any index.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // Fewer than two arguments reset the return slot and raise FunctionWrongParamCount. There
        // is no upper limit.
        if (args.Count < 2) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or more params", FunctionName);
            return;
        }
        // All arguments are evaluated here, in order, before the type is examined.
        var aryParams = args.ToSvArray(paramStack);
        var p1 = aryParams.Index(0);
        // Later values do not affect the choice. For example, if the first value is Int64 and the
        // second is a Double, both go through ToInt64Array.
        switch (p1.Type) {
        case USvType.Bool:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToBoolArray()));
            return;
        case USvType.Int64:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToInt64Array()));
            return;
        case USvType.Char:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToCharArray()));
            return;
        case USvType.UInt64:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToUInt64Array()));
            return;
        case USvType.IntPtr:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToIntPtrArray()));
            return;
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToUIntPtrArray()));
            return;
        case USvType.Float:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToFloatArray()));
            return;
        case USvType.Double:
            stack.SetRetVar(UMathUtils.BitXor(aryParams.ToDoubleArray()));
            return;
        case USvType.String:
            // Only the first value's string is parsed, and its numbers are discarded. The flags
            // alone pick the conversion for the whole list: Double to a double array, LongInteger
            // to Int64, Integer to Int32. Double is tested first.
            var ni = UStringUtils.StringToNumber(p1.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.BitXor(aryParams.ToDoubleArray()));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.BitXor(aryParams.ToInt64Array()));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.BitXor(aryParams.ToInt32Array()));
                    return;
                }
            }
            break;
        }
        // Reached when the first value's type is unlisted or its string is not a usable number.
        stack.SetRetVar(0.0);
    }
  }
}

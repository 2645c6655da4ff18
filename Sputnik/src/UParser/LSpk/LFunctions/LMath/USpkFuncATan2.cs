/*
 * Provides the two-argument script function "atan2". FunctionExecute evaluates both arguments,
 * then lets the first argument's runtime type alone decide how both are converted. The first
 * argument is passed to UMathUtils.ATan2 as its first parameter and the second as its second. The
 * result is stored as the stack's return value. When the first argument's type is unlisted, or it
 * is a string without a usable number, the result is 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncATan2 : IUFunction
  {
    public USpkFuncATan2() { }
    public string FunctionName {
        get { return "atan2"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Returns a new, empty argument description on each read.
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
    /// Marks the instance disposed. It is safe to repeat and releases nothing else.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// Every index yields an empty value.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // Exactly two arguments are required. Otherwise the return slot is reset,
        // FunctionWrongParamCount is raised, and nothing is evaluated.
        if (args.Count != 2) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
            return;
        }
        USv p1 = args[0].GetSv(paramStack);
        USv p2 = args[1].GetSv(paramStack);
        switch (p1.Type) {
        case USvType.Float:
            stack.SetRetVar(UMathUtils.ATan2(p1.ToFloat(), p2.ToFloat()));
            return;
        case USvType.Bool:
        case USvType.Char:
        case USvType.Int64:
        case USvType.UInt64:
        case USvType.Double:
        case USvType.IntPtr:
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.ATan2(p1.ToDouble(), p2.ToDouble()));
            return;
        case USvType.String:
            var ni = UStringUtils.StringToNumber(p1.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.ATan2(vd, p2.ToDouble()));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.ATan2((double)vl, p2.ToDouble()));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.ATan2((double)vi, p2.ToDouble()));
                    return;
                }
            }
            break;
        }
        // Reached when p1's type is unlisted or its string gives no usable number. p2 is then
        // ignored.
        stack.SetRetVar(0.0);
    }
  }
}

/*
 * Provides the one-argument script function "ceiling". Whole-number types are returned after
 * conversion, without any rounding. Only Float and Double values, and strings parsed as Double, go
 * through UMathUtils.Ceiling. The stack's return value therefore keeps an integer type for integer
 * input and a double type otherwise. Unhandled types and non-numeric strings yield 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncCeiling : IUFunction
  {
    public USpkFuncCeiling() { }
    public string FunctionName {
        get { return "ceiling"; }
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
    /// Sets the disposed flag. A second call does nothing.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// An empty value is returned for every index.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // The count must be exactly one. Otherwise the return slot is reset and
        // FunctionWrongParamCount is raised before evaluation.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        USv p = args[0].GetSv(paramStack);
        switch (p.Type) {
        // Bool and Int64 come back as Int64. Char and UInt64 come back as UInt64. The pointer
        // types keep their own type. None of them is rounded.
        case USvType.Bool:
        case USvType.Int64:
            stack.SetRetVar(p.ToInt64());
            return;
        case USvType.Char:
        case USvType.UInt64:
            stack.SetRetVar(p.ToUInt64());
            return;
        case USvType.IntPtr:
            stack.SetRetVar(p.ToIntPtr());
            return;
        case USvType.UIntPtr:
            stack.SetRetVar(p.ToUIntPtr());
            return;
        case USvType.Float:
        // Float is widened to double here, so Float input also returns a double.
        case USvType.Double:
            stack.SetRetVar(UMathUtils.Ceiling(p.ToDouble()));
            return;
        case USvType.String:
            // A Double parse is rounded up. A LongInteger or Integer parse returns vl or vi
            // unchanged, keeping its integer type.
            var ni = UStringUtils.StringToNumber(p.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.Ceiling(vd));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(vl);
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(vi);
                    return;
                }
            }
            break;
        }
        // Fallback for unlisted types and strings with no usable number.
        stack.SetRetVar(0.0);
    }
  }
}

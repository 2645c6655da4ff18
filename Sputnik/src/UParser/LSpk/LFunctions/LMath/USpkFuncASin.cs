/*
 * Provides the one-argument script function "asin". The single argument is fetched from the
 * parameter stack and converted according to its runtime type. The converted value is handed to
 * UMathUtils.ASin, and the result becomes the stack's return value. Strings are first parsed with
 * UStringUtils.StringToNumber. Types not listed, and strings that do not yield a usable number,
 * produce 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncASin : IUFunction
  {
    public USpkFuncASin() { }
    public string FunctionName {
        get { return "asin"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// A new, empty argument description is returned on every read.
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
    /// Only the flag changes, so a second call is a no-op.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// No default values are supplied: every index gets an empty value.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // A wrong argument count clears the return slot and reports FunctionWrongParamCount. It
        // returns before the argument is evaluated, so no partial result is left behind.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        USv p = args[0].GetSv(paramStack);
        switch (p.Type ) {
        case USvType.Float:
            stack.SetRetVar(UMathUtils.ASin(p.ToFloat()));
            return;
        case USvType.Bool:
        case USvType.Char:
        case USvType.Int64:
        case USvType.UInt64:
        case USvType.Double:
        case USvType.IntPtr:
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.ASin(p.ToDouble()));
            return;
        case USvType.String:
            // The parse fills vi, vl and vd, and the returned flags say which one to use. Double
            // is preferred over LongInteger, and LongInteger over Integer. The integer results are
            // cast to double before ASin.
            var ni = UStringUtils.StringToNumber(p.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.ASin(vd));
                    return;
                } 
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.ASin((double)vl));
                    return;
                } 
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.ASin((double)vi));
                    return;
                } 
            }
            break;
        }
        // Fallback for unlisted types and for strings without a numeric result of any of the three
        // kinds.
        stack.SetRetVar(0.0);
    }
  }
}

/*
 * Provides the one-argument script function "atan". FunctionExecute evaluates the argument and
 * switches on its runtime type to choose a float or a double conversion. It passes the number to
 * UMathUtils.ATan and sets the result as the return value on the stack. A string argument goes
 * through UStringUtils.StringToNumber first. Anything left unhandled returns 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncATan : IUFunction
  {
    public USpkFuncATan() { }
    public string FunctionName {
        get { return "atan"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Each access creates a new, empty argument description.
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
    /// Sets the disposed flag once. Later calls return immediately.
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
        // The count must be exactly one. Otherwise the return slot is reset,
        // FunctionWrongParamCount is raised with the function name in the message, and execution
        // stops.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        USv p1 = args[0].GetSv(paramStack);
        switch (p1.Type) {
        case USvType.Float:
            stack.SetRetVar(UMathUtils.ATan(p1.ToFloat()));
            return;
        case USvType.Bool:
        case USvType.Char:
        case USvType.Int64:
        case USvType.UInt64:
        case USvType.Double:
        case USvType.IntPtr:
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.ATan(p1.ToDouble()));
            return;
        case USvType.String:
            // Only a string whose flags include IsNumber is used. Within that, Double, then
            // LongInteger, then Integer decides which parsed value is passed, and the integer
            // values are cast to double first.
            var ni = UStringUtils.StringToNumber(p1.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.ATan(vd));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.ATan((double)vl));
                    return;
                }
                if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.ATan((double)vi));
                    return;
                }
            }
            break;
        }
        // Unlisted types and unusable strings end here with 0.0.
        stack.SetRetVar(0.0);
    }
  }
}

/*
 * Provides the one-argument script function "acos". FunctionExecute reads the single argument from
 * the parameter stack and chooses a conversion from the argument's runtime type. It passes the
 * resulting number to UMathUtils.ACos and stores the result as the stack's return value. A string
 * argument is parsed first. Any other type, or a string that is not recognised as a number, yields
 * 0.0.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncACos : IUFunction
  {
    public USpkFuncACos() { }
    public string FunctionName {
        get { return "acos"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Each read builds a new, empty argument description. Nothing is cached between reads.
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
    /// Disposal only sets the flag, so a repeated call returns at once and nothing else is
    /// released.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// Returns a fresh empty value for every index, whatever the stacks hold.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // Any count other than one resets the return slot, raises FunctionWrongParamCount with the
        // name put into the message, and returns before any argument is evaluated.
        if (args.Count != 1) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            return;
        }
        var p = args[0].GetSv(paramStack);
        switch (p.Type) {
        case USvType.Float:
            stack.SetRetVar(UMathUtils.ACos(p.ToFloat()));
            return;
        case USvType.Bool:
        case USvType.Char:
        case USvType.Int64:
        case USvType.UInt64:
        case USvType.Double:
        case USvType.IntPtr:
        case USvType.UIntPtr:
            stack.SetRetVar(UMathUtils.ACos(p.ToDouble()));
            return;
        case USvType.String:
            // The flags are tested in the order Double, LongInteger, Integer, so when several are
            // set the first match wins. A parsed number carrying none of these flags breaks out to
            // 0.0.
            var ni = UStringUtils.StringToNumber(p.ToString(), out var vi, out var vl, out var vd);
            if ((ni & UStringUtils.NumberInfo.IsNumber) != 0) {
                if ((ni & UStringUtils.NumberInfo.Double) != 0) {
                    stack.SetRetVar(UMathUtils.ACos(vd));
                    return;
                } if ((ni & UStringUtils.NumberInfo.LongInteger) != 0) {
                    stack.SetRetVar(UMathUtils.ACos((double)vl));
                    return;
                } if ((ni & UStringUtils.NumberInfo.Integer) != 0) {
                    stack.SetRetVar(UMathUtils.ACos((double)vi));
                    return;
                } 
            }
            break;
        }
        // Reached by argument types not listed above and by strings that did not return early.
        stack.SetRetVar(0.0);
    }
  }
}

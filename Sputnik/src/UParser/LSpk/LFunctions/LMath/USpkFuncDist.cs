using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncDist : IUFunction
  {
    public USpkFuncDist() { }
    public string FunctionName {
        get { return "dist"; }
    }
    public bool IsFunction {
        get { return true; }
    }

    /// <summary>
    /// Each access returns a new, empty argument description.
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
    /// Only flips the disposed flag, once.
    /// </summary>
    public void FunctionDispose() {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <summary>
    /// Returns an empty value for every index.
    /// </summary>
    public Sputnik.LEngine.USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
        // Exactly two arguments are required. Otherwise the return slot is reset and
        // FunctionWrongParamCount is raised.
        if (args.Count != 2) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
            return;
        }
        double v1 = args[0].GetSv(paramStack).ToDouble();
        double v2 = args[1].GetSv(paramStack).ToDouble();
        double d = UMathUtils.Distance(v1, v2);
        stack.SetRetVar(d);
    }
  }
}

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
  public class USpkFuncDist3D : IUFunction
  {
    public USpkFuncDist3D() { }
    public string FunctionName {
        get { return "dist3d"; }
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
    /// Sets the disposed flag. Repeated calls return early.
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
        // Any count other than six resets the return slot and raises FunctionWrongParamCount
        // before an argument is read.
        if (args.Count != 6) {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 6 params", FunctionName);
            return;
        }
        // The arguments are evaluated first to sixth. Their order is kept exactly when they are
        // passed on, so the pairing of coordinates is decided by Distance3D's parameter order.
        double v1 = args[0].GetSv(paramStack).ToDouble();
        double v2 = args[1].GetSv(paramStack).ToDouble();
        double v3 = args[2].GetSv(paramStack).ToDouble();
        double v4 = args[3].GetSv(paramStack).ToDouble();
        double v5 = args[4].GetSv(paramStack).ToDouble();
        double v6 = args[5].GetSv(paramStack).ToDouble();
        // The six doubles are passed in the order v1 to v6, matching the argument order.
        double d = UMathUtils.Distance3D(v1, v2, v3, v4, v5, v6);
        stack.SetRetVar(d);
    }
  }
}

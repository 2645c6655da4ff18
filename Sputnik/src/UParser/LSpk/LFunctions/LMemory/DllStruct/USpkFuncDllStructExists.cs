using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
  /// <summary>
  /// Script function dllstructexists(name): returns whether a struct definition with that name is
  /// registered; the name is lowercased before the lookup.
  /// </summary>
  public class USpkFuncDllStructExists : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "dllstructexists";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 1)
      {

        // On a wrong argument count the error is raised and the return value reset, so the caller
        // never sees a stale result.
        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string s0 = args[0].GetSv(paramStack).ToStringLc();

      // exists
      stack.SetRetVar(stack.Spk.DllStructs.StructExists(s0));
    }

    #endregion
  }
}

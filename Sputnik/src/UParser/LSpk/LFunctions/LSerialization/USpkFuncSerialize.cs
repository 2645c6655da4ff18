/*
 * Script function serialize turns one script value into its serialized form with USv.Serialize and
 * returns that result.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LSerialization
  {
  public class USpkFuncSerialize : IUFunction
    {
    public USpkFuncSerialize ()
      {
      }

    public string FunctionName => "serialize";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed
      {
      get;
      set;
      }

    public void FunctionDispose ()
      {
      if (IsFunctionDisposed)
        return;
      IsFunctionDisposed = true;
      }

    public USv FunctionGetDefaultArg (int index,UStack paramStack,UStack stack)
      {
      return new USv();
      }

    public void FunctionExecute (USpkComputableList args,UStack paramStack,UStack stack)
      {
      // Exactly one argument is accepted. Other counts report FunctionWrongParamCount and reset
      // the return slot.
      if (args.Count != 1)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 param",FunctionName);
        stack.ResetRetVar();
        return;
        }

      // The argument is evaluated on paramStack, but Serialize itself is given the current stack.
      // The result is stored with SetRetVar's second argument set to true.
      USv a = args[0].GetSv(paramStack);
      stack.SetRetVar(a.Serialize(stack),true);
      }
    }
  }

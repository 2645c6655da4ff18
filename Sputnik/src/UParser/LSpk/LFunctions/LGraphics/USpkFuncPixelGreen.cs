/*
 * Script function pixelgreen returns the green component of an int colour through
 * UColorUtils.GetGreen. An optional second argument selects the mask888 mode handed to that
 * helper.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LGraphics
  {
  public class USpkFuncPixelGreen : IUFunction
    {
    public USpkFuncPixelGreen()
      {
      }

    public string FunctionName => "pixelgreen";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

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
      // One or two arguments are allowed. Any other count reports FunctionWrongParamCount and
      // resets the return slot.
      if (args.Count != 1 && args.Count != 2)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params",FunctionName);
        stack.ResetRetVar();
        return;
        }

      int rgb = args[0].GetSv(paramStack).ToInt32();
      // With only one argument, mask888 stays false and args[1] is never evaluated, thanks to the
      // && short-circuit.
      bool mask888 = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
      int green = UColorUtils.GetGreen(rgb,mask888);
      stack.SetRetVar(green);
      }
    }
  }

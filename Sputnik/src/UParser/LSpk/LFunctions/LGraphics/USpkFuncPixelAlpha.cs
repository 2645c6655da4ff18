/*
 * Script function pixelalpha reads one script value as an int colour and returns the alpha
 * component that UColorUtils.GetAlpha extracts from it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LGraphics
  {
  public class USpkFuncPixelAlpha : IUFunction
    {
    public USpkFuncPixelAlpha()
      {
      }

    public string FunctionName => "pixelalpha";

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
      // Only one argument is accepted. Any other count reports FunctionWrongParamCount and resets
      // the return slot before returning.
      if (args.Count != 1)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 param",FunctionName);
        stack.ResetRetVar();
        return;
        }

      // The colour is read with ToInt32, the same int type that pixelargb and pixelrgb return, so
      // their results can be passed straight in.
      int rgb = args[0].GetSv(paramStack).ToInt32();
      int alpha = UColorUtils.GetAlpha(rgb);
      stack.SetRetVar(alpha);
      }
    }
  }

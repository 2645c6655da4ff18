/*
 * Script function pixelrgb narrows three script values to bytes and returns the int that
 * UColorUtils.Rgb builds from red, green and blue. An optional fourth argument chooses the mask888
 * mode.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LGraphics
  {
  public class USpkFuncPixelRgb : IUFunction
    {
    public USpkFuncPixelRgb()
      {
      }

    public string FunctionName => "pixelrgb";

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
      // Three or four arguments are accepted. Any other count reports FunctionWrongParamCount and
      // resets the return slot.
      if (args.Count != 3 && args.Count != 4)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 3 or 4 params",FunctionName);
        stack.ResetRetVar();
        return;
        }

      byte red = args[0].GetSv(paramStack).ToByte();
      byte green = args[1].GetSv(paramStack).ToByte();
      byte blue = args[2].GetSv(paramStack).ToByte();
      // Without a fourth argument, mask888 is false and args[3] is never evaluated, matching the
      // default in the component readers.
      bool mask888 = args.Count >= 4 && args[3].GetSv(paramStack).ToBool();
      int rgb = UColorUtils.Rgb(red,green,blue,mask888);
      stack.SetRetVar(rgb);
      }
    }
  }

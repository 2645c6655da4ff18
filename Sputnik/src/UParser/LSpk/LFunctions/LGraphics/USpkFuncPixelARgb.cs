/*
 * Script function pixelargb takes four script values, narrows each to a byte, and returns the int
 * that UColorUtils.Argb builds from them in alpha, red, green, blue order.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LGraphics
  {
  public class USpkFuncPixelARgb : IUFunction
    {
    public USpkFuncPixelARgb()
      {
      }

    public string FunctionName => "pixelargb";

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
      // Exactly four arguments are accepted. Any other count reports FunctionWrongParamCount and
      // resets the return slot, so nothing is computed.
      if (args.Count != 4)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 4 params",FunctionName);
        stack.ResetRetVar();
        return;
        }

      // Each argument is evaluated against paramStack and converted with ToByte before the four
      // are combined.
      byte a = args[0].GetSv(paramStack).ToByte();
      byte red = args[1].GetSv(paramStack).ToByte();
      byte green = args[2].GetSv(paramStack).ToByte();
      byte blue = args[3].GetSv(paramStack).ToByte();
      int rgb = UColorUtils.Argb(a,red,green,blue);
      stack.SetRetVar(rgb);
      }
    }
  }

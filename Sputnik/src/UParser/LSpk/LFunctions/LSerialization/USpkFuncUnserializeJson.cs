/*
 * Script function unserializejson decodes JSON text from its first argument with a fresh
 * USerializerJson and returns the decoded value. An optional integer second argument gives the
 * decode options.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LSerialization
  {
  public class USpkFuncUnserializeJson : IUFunction
    {
    public USpkFuncUnserializeJson()
      {
      }

    public string FunctionName => "unserializejson";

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
      // One or two arguments are accepted. Other counts report an error and reset the return slot.
      if (args.Count != 1 && args.Count != 2)
        {
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params",FunctionName);
        stack.ResetRetVar();
        return;
        }

      USv a = args[0].GetSv(paramStack);
      USerializerJson json = new USerializerJson(paramStack);

      // The integer is cast to JsonDecodeOptions unchecked, and the other two parameters are fixed
      // at false and 512. Without a second argument, SetDecodeOptions is never called.
      if (args.Count >= 2)
        json.SetDecodeOptions((USerializerJson.JsonDecodeOptions)args[1].GetSv(paramStack).ToInt32(),false,512);

      // The argument is cast with (string), so a non-string value goes through USv's explicit
      // string conversion before decoding.
      stack.SetRetVar(json.Unserialize((string)a));
      }
    }
  }

/*
 * Script function serializejson encodes one script value as JSON text with a fresh USerializerJson
 * and returns that text. An optional integer second argument gives the encode options.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LSerialization
  {
  public class USpkFuncSerializeJson : IUFunction
    {
    public USpkFuncSerializeJson()
      {
      }

    public string FunctionName => "serializejson";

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
      if (args.Count != 1 && args.Count != 2)
        {
        // Here the return slot is reset before the error is reported, which is the reverse of the
        // order used by the other functions.
        stack.ResetRetVar();
        stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params",FunctionName);
        return;
        }

      USv a = args[0].GetSv(paramStack);

      USerializerJson json = new USerializerJson(paramStack);

      // The integer is cast straight to JsonEncodeOptions with no range check. Without it, the
      // serializer keeps its own defaults.
      if (args.Count >= 2)
        json.SetEncodeOptions((USerializerJson.JsonEncodeOptions)args[1].GetSv(paramStack).ToInt32());

      json.Serialize(a);
      stack.SetRetVar(json.ToString(),true);
      }
    }
  }

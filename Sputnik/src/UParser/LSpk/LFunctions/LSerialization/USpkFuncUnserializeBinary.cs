/*
 * Script function unserializebinary takes the argument's bytes, wraps them in UOctets, decodes
 * them with USv.UnserializeOctets and returns the decoded value.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LSerialization
  {
  public class USpkFuncUnserializeBinary : IUFunction
    {
    public USpkFuncUnserializeBinary()
      {
      }

    public string FunctionName => "unserializebinary";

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

      // The argument is converted with ToByteArray, so it is read as raw bytes rather than as text
      // the way unserialize reads it.
      byte[] data = args[0].GetSv(paramStack).ToByteArray();
      // A null result from UnserializeOctets goes to SetRetVar unchecked.
      USv? b = USv.UnserializeOctets(new UOctets(data),stack);
      stack.SetRetVar(b);
      }
    }
  }

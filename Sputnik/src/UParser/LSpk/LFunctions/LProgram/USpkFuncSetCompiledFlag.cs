/*
 * Script function setcompiledflag sets the engine's IsCompiled flag to true and does nothing else.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram
  {
  public class USpkFuncSetCompiledFlag : IUFunction
    {
    public USpkFuncSetCompiledFlag()
      {
      }

    public string FunctionName => "setcompiledflag";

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
      // Arguments are ignored and never evaluated, and there is no count check. No return value is
      // set, and nothing here ever sets the flag back to false.
      stack.Spk.IsCompiled = true;
      }
    }
  }
